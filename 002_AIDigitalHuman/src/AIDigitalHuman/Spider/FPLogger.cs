/*
 * Sends console-style messages to an NLog logger, with the color name as a prefix. Red messages
 * are logged at Error level and every other color at Info.
 */
using System;
using NLog;

/// <summary>
/// 日志记录类。
/// </summary>
public class FPLogger
{
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// 将日志消息写入控制台输出。
    /// </summary>
    /// <param name="message">要记录的消息。</param>
    /// <param name="consoleColor">控制台文本颜色</param>
    public static void WriteToConsole(string message, ConsoleColor consoleColor =  ConsoleColor.White)
    {
        if(consoleColor == ConsoleColor.Red)
        {
            logger.Error($"{consoleColor}|{message}");
            return;
        }

        logger.Info($"{consoleColor}|{message}");
    }


}
