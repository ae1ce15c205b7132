// FunctionUIType is the name GrowUpPlanUI uses for FunctionUI: the screens opened by name.
global using FunctionUIType = FunctionUI;
