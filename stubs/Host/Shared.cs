// Stand-in for the desktop host program's shared helpers (logging, collections, colours, commands,
// settings) that the plug-ins call; the host is not rebuilt here. Called members only.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;

namespace Finkit.ManicTime.Shared
{
    public class ReadOnlyDictionary<TKey, TValue> : System.Collections.ObjectModel.ReadOnlyDictionary<TKey, TValue>
    {
        public static readonly ReadOnlyDictionary<TKey, TValue> Empty = new ReadOnlyDictionary<TKey, TValue>(new Dictionary<TKey, TValue>());

        public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary)
        {
        }
    }

    public static class LOG
    {
        public static void Debug(string message, Exception exception = null)
        {
            Trace.WriteLine(exception == null ? message : message + ": " + exception);
        }
    }

    public static class ExceptionExtensions
    {
        /// <summary>Reports an exception that was handled, so it is not lost.</summary>
        public static void Report(this Exception exception)
        {
            Trace.WriteLine(exception.ToString());
        }
    }

    public static class EnumerableExtensions
    {
        public static void Each<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }

    public class DelegateCommand : ICommand
    {
        private readonly Action execute;

        public DelegateCommand(Action execute)
        {
            this.execute = execute;
        }

        public bool CanExecute { get; set; }

        public event EventHandler CanExecuteChanged;

        bool ICommand.CanExecute(object parameter) => CanExecute;

        void ICommand.Execute(object parameter) => execute();
    }
}

namespace Finkit.ManicTime.Shared.Extensions
{
    public static class StringExtensions
    {
        public static bool ContainsAny(this string value, params string[] parts)
        {
            return parts.Any(value.Contains);
        }
    }

    public static class CollectionExtensions
    {
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out var value) ? value : default;
        }
    }

    public static class DictionaryExtensions
    {
        public static TValue GetValueOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out var value) ? value : default;
        }

        public static ReadOnlyDictionary<TKey, TValue> ToReadOnlyDictionary<TSource, TKey, TValue>(this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector)
        {
            return new ReadOnlyDictionary<TKey, TValue>(source.ToDictionary(keySelector, valueSelector));
        }
    }
}

namespace Finkit.ManicTime.Shared.Helpers
{
    public static class DebugLogger
    {
        public static void LogDebug(string message)
        {
            Trace.WriteLine(message);
        }
    }

    public static class ColorHelper
    {
        /// <summary>Packs red, green and blue into one RGB number.</summary>
        public static int RgbValuesToColor(byte red, byte green, byte blue)
        {
            return (red << 16) | (green << 8) | blue;
        }
    }
}

namespace Finkit.ManicTime.Shared.Logging
{
    public static class ApplicationLog
    {
        public static void WriteError(Exception exception)
        {
            Trace.TraceError(exception.ToString());
        }
    }
}

namespace Finkit.ManicTime.Shared.AppSettings
{
    public class GlobalAppSettings
    {
        public TimeSpan DayStartShift { get; set; }

        /// <summary>A copy of the settings as they are now.</summary>
        public GlobalAppSettings GetSnapshot(string profile)
        {
            return (GlobalAppSettings)MemberwiseClone();
        }
    }
}

namespace Finkit.ManicTime.Shared.DayStartShift
{
    using Finkit.ManicTime.Shared.AppSettings;

    public static class DayStartShiftExtensions
    {
        public static TimeSpan GetDayStartShiftAsTimeSpan(this GlobalAppSettings settings)
        {
            return settings.DayStartShift;
        }
    }
}
