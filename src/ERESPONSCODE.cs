// ERESPONSCODE is the name PlayerUpgradeManager uses for ResponsCode (Global.cs): the same reply
// states LOGIN_ERROR and WAIT, and an ErrorNo of 0 is LOGIN_SUCCESS.
global using ERESPONSCODE = ResponsCode;
