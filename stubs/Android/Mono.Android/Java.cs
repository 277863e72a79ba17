// Stand-in for the Java interop layer of Mono.Android (Java.Lang, Java.IO and Android.Runtime): plain .NET
// objects with no Java peer; a handle is a counter, and Java exceptions are .NET exceptions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Signature and connector are dropped; Mono.Android's attribute keeps both as properties.
        /// </summary>
        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
    }
}

namespace Android.Annotation
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TargetApiAttribute : Attribute
    {
        public int Value { get; set; }
    }
}

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject
    {
        private static long _nextHandle;
        private readonly IntPtr _handle = new IntPtr(Interlocked.Increment(ref _nextHandle));

        public Object()
        {
        }

        /// <summary>
        /// Ignores the handle given and takes the next counter value; Mono.Android wraps that Java
        /// reference.
        /// </summary>
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        /// <summary>
        /// Unchanged by Dispose; in Mono.Android a disposed object's Handle is IntPtr.Zero.
        /// </summary>
        public IntPtr Handle => _handle;

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            IsDisposed = true;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public static explicit operator float(Object value) => ((Float) value).Value;
    }

    public sealed class Float : Object
    {
        public Float(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public sealed class Boolean : Object
    {
        public static readonly Boolean True = new Boolean(true);
        public static readonly Boolean False = new Boolean(false);

        public Boolean(bool value)
        {
            Value = value;
        }

        public bool Value { get; }

        public static implicit operator bool(Boolean value) => value.Value;
    }

    public interface ICharSequence : IEnumerable<char>, Android.Runtime.IJavaObject
    {
        char CharAt(int index);

        int Length();

        ICharSequence SubSequenceFormatted(int start, int end);

        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string _value;

        public String(string value)
        {
            _value = value ?? string.Empty;
        }

        public char CharAt(int index) => _value[index];

        public int Length() => _value.Length;

        public ICharSequence SubSequenceFormatted(int start, int end) => new String(_value.Substring(start, end - start));

        public override string ToString() => _value;

        public override bool Equals(object obj) => obj is String other && other._value == _value;

        public override int GetHashCode() => _value.GetHashCode();

        public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, System.Exception cause) : base(message, cause)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(string message, System.Exception cause) : base(message, cause)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException()
        {
        }

        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public class SecurityException : RuntimeException
    {
        public SecurityException(string message) : base(message)
        {
        }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException()
        {
        }

        public IllegalStateException(string message) : base(message)
        {
        }
    }

}

namespace Java.IO
{
    /// <summary>
    /// A path on this machine's file system, with java.io.File's operations.
    /// </summary>
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child))
        {
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public string Name => System.IO.Path.GetFileName(Path.TrimEnd('/'));

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        public long Length() => System.IO.File.Exists(Path) ? new FileInfo(Path).Length : 0;

        /// <summary>
        /// Like java.io.File, creates only the last folder, and only when its parent exists.
        /// </summary>
        public bool Mkdir()
        {
            if (Exists() || !Directory.Exists(System.IO.Path.GetDirectoryName(AbsolutePath)))
            {
                return false;
            }

            Directory.CreateDirectory(Path);
            return true;
        }

        /// <summary>
        /// Deletes a file, or a folder only when it is empty.
        /// </summary>
        public bool Delete()
        {
            if (System.IO.File.Exists(Path))
            {
                System.IO.File.Delete(Path);
                return true;
            }

            if (Directory.Exists(Path) && !Directory.EnumerateFileSystemEntries(Path).Any())
            {
                Directory.Delete(Path);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Null when this is not a folder.
        /// </summary>
        public File[] ListFiles() =>
            Directory.Exists(Path)
                ? Directory.EnumerateFileSystemEntries(Path).OrderBy(p => p, StringComparer.Ordinal).Select(p => new File(p)).ToArray()
                : null;

        public override string ToString() => Path;
    }

    /// <summary>
    /// A .NET FileStream here, so it can be used as a System.IO.Stream; Mono.Android's
    /// FileOutputStream is a Java OutputStream and is not one.
    /// </summary>
    public class FileOutputStream : FileStream
    {
        public FileOutputStream(File file) : base(file.Path, FileMode.Create, FileAccess.Write)
        {
        }

        public void Write(byte[] buffer) => Write(buffer, 0, buffer.Length);
    }

    /// <summary>
    /// Like the output stream, a FileStream here and not a Java InputStream.
    /// </summary>
    public class FileInputStream : FileStream
    {
        public FileInputStream(File file) : base(file.Path, FileMode.Open, FileAccess.Read)
        {
        }

        /// <summary>
        /// Reads up to the buffer's length; -1 at the end of the file.
        /// </summary>
        public int Read(byte[] buffer)
        {
            var read = Read(buffer, 0, buffer.Length);
            return read == 0 && buffer.Length > 0 ? -1 : read;
        }
    }
}
