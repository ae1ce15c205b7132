// Stand-in for the XLua plug-in's marker attribute LuaCallCSharp, which lists a type for calls
// from Lua scripts; nothing here runs Lua, so the mark has no effect.
using System;

namespace XLua
{
	public class LuaCallCSharpAttribute : Attribute
	{
	}
}
