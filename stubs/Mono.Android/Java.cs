// Stand-in for Mono.Android's Java.* bindings (java.lang, java.io, java.util): the base object that
// every Android type derives from, Java exceptions, files and streams on this machine's file
// system, and java.util.UUID.
using System;
using System.Threading.Tasks;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject
    {
        /// <summary>
        /// Always zero in this stub, as no Java peer exists; in Mono.Android a live object's Handle
        /// is its JNI reference.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Frees nothing here, whereas Mono.Android's Dispose releases the object's JNI reference.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public interface ICharSequence : IJavaObject
    {
        int Length();
    }

    /// <summary>java.lang.String: a character sequence over a .NET string.</summary>
    public sealed class String : Object, ICharSequence
    {
        private readonly string value;

        public String(string value)
        {
            this.value = value ?? "";
        }

        public int Length() => value.Length;

        public override string ToString() => value;
    }

    /// <summary>java.lang.Class: here it names a .NET type.</summary>
    public sealed class Class : Object
    {
        internal Type Type { get; }

        private Class(Type type)
        {
            Type = type;
        }

        public static Class FromType(Type type) => new Class(type);
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }

    /// <summary>java.io.File: a path on this machine.</summary>
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public File(File parent, string child)
        {
            Path = System.IO.Path.Combine(parent.Path, child);
        }

        public string Path { get; }

        /// <summary>The file's size in bytes, 0 when it does not exist (as Java's).</summary>
        public long Length() => System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;

        public override string ToString() => Path;
    }

    public class OutputStream : Java.Lang.Object
    {
        protected System.IO.Stream stream;

        public Task WriteAsync(byte[] buffer) => stream.WriteAsync(buffer, 0, buffer.Length);

        public void Flush() => stream.Flush();

        public void Close() => stream.Dispose();
    }

    public class FileOutputStream : OutputStream
    {
        public FileOutputStream(File file)
        {
            try
            {
                stream = new System.IO.FileStream(file.Path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            }
            catch (System.Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
            {
                throw new FileNotFoundException(file.Path + ": " + e.Message);
            }
        }
    }

    public class InputStream : Java.Lang.Object
    {
        protected System.IO.Stream stream;

        /// <summary>Reads up to buffer.Length bytes; -1 at the end of the stream (as Java's).</summary>
        public async Task<int> ReadAsync(byte[] buffer)
        {
            int total = 0;
            // This stub keeps reading until the buffer is full or the stream ends, while Java's
            // read may return after fewer bytes.
            while (total < buffer.Length)
            {
                int read = await stream.ReadAsync(buffer, total, buffer.Length - total);
                if (read == 0)
                    break;
                total += read;
            }
            return total == 0 && buffer.Length > 0 ? -1 : total;
        }
    }

    public class FileInputStream : InputStream
    {
        public FileInputStream(File file)
        {
            try
            {
                stream = new System.IO.FileStream(file.Path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            }
            catch (System.Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
            {
                throw new FileNotFoundException(file.Path + ": " + e.Message);
            }
        }
    }
}

namespace Java.Util
{
    /// <summary>java.util.Locale: the device's locale is a fixed device value, Spanish of Spain.</summary>
    public sealed class Locale : Java.Lang.Object
    {
        public Locale(string language, string country)
        {
            Language = language;
            Country = country;
        }

        public static Locale Default { get; } = new Locale("es", "ES");

        public string Language { get; }

        public string Country { get; }

        public override string ToString() => Language + "_" + Country;
    }

    /// <summary>java.util.UUID from its two 64-bit halves, printed as Java does (8-4-4-4-12 hex).</summary>
    public sealed class UUID : Java.Lang.Object
    {
        private readonly long mostSigBits;
        private readonly long leastSigBits;

        public UUID(long mostSigBits, long leastSigBits)
        {
            this.mostSigBits = mostSigBits;
            this.leastSigBits = leastSigBits;
        }

        public override string ToString()
        {
            string hi = ((ulong)mostSigBits).ToString("x16");
            string lo = ((ulong)leastSigBits).ToString("x16");
            return hi.Substring(0, 8) + "-" + hi.Substring(8, 4) + "-" + hi.Substring(12, 4) + "-" +
                   lo.Substring(0, 4) + "-" + lo.Substring(4, 12);
        }
    }
}

namespace Java.Interop
{
    public static class JavaObjectExtensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject
        {
            // A plain .NET cast in this stub, so it throws InvalidCastException unless the
            // object's own class implements T; Mono.Android's JavaCast checks the Java type and
            // can return a different wrapper.
            return (T)instance;
        }
    }
}
