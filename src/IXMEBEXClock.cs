/*
 * Declares a delegate type for handlers that receive only a sender object and no event arguments.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace SolleRen
{
    public delegate void ConnectionEventHandler(Object sender);


}
