/*
 * Exception carrying only a message, with HelpLink and Source set empty.
 */
using System;

class MenuBarException : Exception
{
	public MenuBarException(string auxMessage) 
		: base(auxMessage)
	{
		HelpLink = "";
		Source = "";
	}
}
