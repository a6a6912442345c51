/*
 * Event payload carrying three integer values for event handlers.
 */
using System;

public class MyArgs : EventArgs
{
    public int arg1;
    public int arg2;
    public int arg3;
}
