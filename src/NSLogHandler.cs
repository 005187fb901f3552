/*
 * LogHandler subclass whose Emit branches on Application.isEditor.
 */
using UnityEngine;
using Telsatix.GameLibrary;

public class NSLogHandler : LogHandler
{
    protected override void Emit(LogRecord record)
    {
        if(!Application.isEditor) {
        }
    }
}
