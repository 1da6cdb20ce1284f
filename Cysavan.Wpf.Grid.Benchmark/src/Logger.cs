/*
 * Keeps an application-wide log. Log stamps each message with the local time and appends it to one
 * static ThreadSafeBindingList, and Messages exposes that list for binding.
 */
using System;
using Cysavan.Wpf.Converters;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Grid.Benchmark
{
    static class Logger
    {
        /// <summary>
        /// An immutable entry: the constructor sets both values once, and the properties only read
        /// them back.
        /// </summary>
        public sealed class LogMessage
        {
            private readonly DateTime _date;
            private readonly string _message;

            public LogMessage(DateTime date, string message)
            {
                _date = date;
                _message = message;
            }

            /// <summary>
            /// The pattern gives hours on a 24-hour clock, then minutes, seconds and milliseconds.
            /// </summary>
            [Converter("HH:mm:ss.fff")]
            public DateTime Date
            {
                get
                {
                    return _date;
                }
            }

            public string Message
            {
                get
                {
                    return _message;
                }
            }
        }

        private static readonly ThreadSafeBindingList<LogMessage> Collection =
            new ThreadSafeBindingList<LogMessage>( );

        public static ThreadSafeBindingList<LogMessage> Messages
        {
            get
            {
                return Collection;
            }
        }

        public static void Log(string message)
        {
            Collection.Add(new LogMessage(DateTime.Now, message));
        }
    }
}
