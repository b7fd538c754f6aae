// Stand-in for the Java side of Mono.Android (Java.Lang, Java.IO, Java.Text, Java.Util, Javax.Security.Auth) and for
// Android.Runtime (JniHandleOwnership, IJavaObject, ResourceIdManager). Written for the
// Misarex app running on the stand-in device; there is no JVM behind these types.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Device")]

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2, DoNotRegister = 16 }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    /// <summary>Real Xamarin patches library resource ids here; the stand-in has nothing to patch.</summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    public static class Extensions
    {
        /// <summary>
        /// This is a plain CLR cast, so it throws InvalidCastException unless the managed object
        /// already is a TResult; Xamarin's JavaCast checks the Java type instead and can wrap the
        /// object in the requested interface.
        /// </summary>
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
            => instance == null ? null : (TResult)(object)instance;
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        /// <summary>
        /// The signature and connector are dropped, so this stub has no Signature or Connector
        /// properties, unlike Mono.Android's RegisterAttribute.
        /// </summary>
        public RegisterAttribute(string name, string signature, string connector) { Name = name; }
        public string Name { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Java.Lang
{
    using Android.Runtime;

    public class Object : IJavaObject
    {
        static long nextHandle;
        IntPtr handle;

        public Object() { handle = new IntPtr(System.Threading.Interlocked.Increment(ref nextHandle)); }
        /// <summary>
        /// The given handle and transfer are ignored and a fresh counter value becomes the handle,
        /// whereas Mono.Android wraps the JNI reference it is passed.
        /// </summary>
        public Object(IntPtr handle, JniHandleOwnership transfer) : this() { }

        public IntPtr Handle => handle;
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(double value) => new Double(value);
        public static implicit operator Object(float value) => new Float(value);
        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => ((Integer)value).Value;
        public static explicit operator bool(Object value) => ((Boolean)value).Value;
    }

    public interface ICharSequence : IJavaObject, System.Collections.Generic.IEnumerable<char>
    {
        char CharAt(int index);
        int Length();
        ICharSequence SubSequenceFormatted(int start, int end);
        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public char CharAt(int index) => value[index];
        public int Length() => value.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new String(value.Substring(start, end - start));
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String s && s.value == value;
        public override int GetHashCode() => value.GetHashCode();
        public System.Collections.Generic.IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => value.GetEnumerator();
    }

    public sealed class Integer : Object { public Integer(int v) { Value = v; } internal int Value; public int IntValue() => Value; public override string ToString() => Value.ToString(); }
    public sealed class Long : Object { public Long(long v) { Value = v; } internal long Value; public long LongValue() => Value; public override string ToString() => Value.ToString(); }
    public sealed class Boolean : Object { public Boolean(bool v) { Value = v; } internal bool Value; public bool BooleanValue() => Value; public override string ToString() => Value ? "true" : "false"; }
    public sealed class Double : Object { public Double(double v) { Value = v; } internal double Value; public double DoubleValue() => Value; public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
    public sealed class Float : Object { public Float(float v) { Value = v; } internal float Value; public float FloatValue() => Value; public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture); }

    public class Throwable : System.Exception, IJavaObject
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
        /// <summary>
        /// Throwables have no handle here and Dispose does nothing, unlike Mono.Android, where a
        /// Java.Lang.Throwable wraps a JNI reference.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;
        public void Dispose() { }
    }
    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, Throwable cause) : base(message, cause) { }
        internal Exception(string message, System.Exception cause) : base(message, cause) { }
    }
    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
        public RuntimeException(string message, Throwable cause) : base(message, cause) { }
        internal RuntimeException(string message, System.Exception cause) : base(message, cause) { }
    }
    public class IllegalStateException : RuntimeException { public IllegalStateException() { } public IllegalStateException(string message) : base(message) { } }
    public class IllegalArgumentException : RuntimeException { public IllegalArgumentException() { } public IllegalArgumentException(string message) : base(message) { } }
    public class ClassCastException : RuntimeException { public ClassCastException(string message) : base(message) { } }

    public interface IRunnable : IJavaObject { void Run(); }
    public sealed class Runnable : Object, IRunnable
    {
        readonly Action action;
        public Runnable(Action handler) { action = handler; }
        public void Run() => action?.Invoke();
    }
}

namespace Java.IO
{
    using IOPath = System.IO.Path;

    public class File : Java.Lang.Object
    {
        readonly string path;
        public File(string pathname) { path = pathname ?? ""; }
        public File(File parent, string child) { path = IOPath.Combine(parent?.path ?? "", child ?? ""); }
        public File(string parent, string child) { path = IOPath.Combine(parent ?? "", child ?? ""); }

        public string Path => path;
        public string AbsolutePath => IOPath.GetFullPath(path);
        public string Name => IOPath.GetFileName(path);
        public string Parent => IOPath.GetDirectoryName(path);
        public File ParentFile => Parent == null ? null : new File(Parent);
        public bool IsDirectory => System.IO.Directory.Exists(path);
        public bool IsFile => System.IO.File.Exists(path);
        public bool Exists() => IsFile || IsDirectory;
        public long Length() => IsFile ? new System.IO.FileInfo(path).Length : 0;
        public bool Mkdirs() { if (IsDirectory) return false; System.IO.Directory.CreateDirectory(path); return true; }
        /// <summary>
        /// This creates missing parent folders too, whereas Java's mkdir returns false when the
        /// parent does not exist.
        /// </summary>
        public bool Mkdir() => Mkdirs();
        public bool Delete()
        {
            if (IsFile) { System.IO.File.Delete(path); return true; }
            if (IsDirectory) { try { System.IO.Directory.Delete(path); return true; } catch (System.IO.IOException) { return false; } }
            return false;
        }
        public bool CreateNewFile() { if (Exists()) return false; System.IO.File.WriteAllBytes(path, System.Array.Empty<byte>()); return true; }
        public override string ToString() => path;
    }
}

namespace Java.IO
{
    public class FileInputStream : Java.Lang.Object
    {
        public FileInputStream(File file) { Channel = new Java.Nio.Channels.FileChannel(System.IO.File.OpenRead(file.AbsolutePath)); }
        public Java.Nio.Channels.FileChannel Channel { get; }
        public void Close() => Channel.Stream.Dispose();
    }

    public class FileOutputStream : Java.Lang.Object
    {
        public FileOutputStream(File file) { Channel = new Java.Nio.Channels.FileChannel(System.IO.File.Create(file.AbsolutePath)); }
        public Java.Nio.Channels.FileChannel Channel { get; }
        public void Close() => Channel.Stream.Dispose();
    }
}

namespace Java.Nio.Channels
{
    public interface IWritableByteChannel : Android.Runtime.IJavaObject { }

    public class FileChannel : Java.Lang.Object, IWritableByteChannel
    {
        internal readonly System.IO.Stream Stream;
        internal FileChannel(System.IO.Stream stream) { Stream = stream; }
        public long Size() => Stream.Length;
        public long TransferTo(long position, long count, IWritableByteChannel target)
        {
            // The stream's position moves to the offset and stays after the bytes read, whereas
            // Java's transferTo leaves the channel's position unchanged; the target must be
            // another FileChannel or the cast throws.
            Stream.Position = position;
            var buffer = new byte[count];
            int n = Stream.Read(buffer, 0, (int)count);
            ((FileChannel)target).Stream.Write(buffer, 0, n);
            return n;
        }
    }
}

namespace Java.Text
{
    /// <summary>Only so that `using Java.Text;` resolves (the core imports it).</summary>
    public class SimpleDateFormat : Java.Lang.Object
    {
        public SimpleDateFormat(string pattern) { Pattern = pattern; }
        internal string Pattern;
    }
}

namespace Java.Util
{
    public enum CalendarField { Year = 1, Month = 2, Date = 5, DayOfMonth = 5, HourOfDay = 11, Minute = 12 }

    public class TimeZone : Java.Lang.Object
    {
        public static TimeZone Default => new TimeZone();
    }

    /// <summary>The device's local time; fields are lenient, as Java's (month 0-based).</summary>
    public class Calendar : Java.Lang.Object
    {
        int year, month, day, hour, minute;
        readonly System.DateTime now = System.DateTime.Now;
        Calendar() { year = now.Year; month = now.Month - 1; day = now.Day; hour = now.Hour; minute = now.Minute; }
        /// <summary>
        /// The zone is ignored and the calendar starts at the device's local time, unlike Java,
        /// which uses the given zone.
        /// </summary>
        public static Calendar GetInstance(TimeZone zone) => new Calendar();
        public void Set(CalendarField field, int value)
        {
            switch (field)
            {
                case CalendarField.Year: year = value; break;
                case CalendarField.Month: month = value; break;
                case CalendarField.Date: day = value; break;
                case CalendarField.HourOfDay: hour = value; break;
                case CalendarField.Minute: minute = value; break;
            }
        }
        public long TimeInMillis => new System.DateTimeOffset(new System.DateTime(year, 1, 1).AddMonths(month).AddDays(day - 1).AddHours(hour).AddMinutes(minute)
            .AddSeconds(now.Second).AddMilliseconds(now.Millisecond)).ToUnixTimeMilliseconds();
    }

    /// <summary>The locale the app names.</summary>
    public class Locale : Java.Lang.Object
    {
        public Locale(string language, string country) { Language = language; Country = country; }
        public string Language { get; }
        public string Country { get; }
    }
}

namespace Javax.Security.Auth
{
    /// <summary>Only so that `using Javax.Security.Auth;` resolves (AgendaInfoDetail imports it).</summary>
    public sealed class Subject : Java.Lang.Object { }
}
