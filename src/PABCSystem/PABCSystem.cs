// The members of the system unit that this program calls, written here for it: console input and
// output, untyped binary files, and the random and math helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PABCSystem
{
    public class PABCSystem
    {
        public static bool IsConsoleApplication;

        public static Dictionary<string, object> __CONFIG__ = new Dictionary<string, object>();

        /// <summary>
        /// The console input and output that Write, Writeln, Read and Readln go through.
        /// </summary>
        public static IOSystem CurrentIOSystem;

        public const double Pi = Math.PI;

        private static System.Random random = new System.Random();

        public static void Write(params object[] args)
        {
            foreach (object arg in args)
            {
                CurrentIOSystem.write(arg);
            }
        }

        public static void Writeln(params object[] args)
        {
            Write(args);
            CurrentIOSystem.writeln();
        }

        public static void Read(ref int x)
        {
            CurrentIOSystem.read(ref x);
        }

        public static void Readln()
        {
            CurrentIOSystem.readln();
        }

        public static bool FileExists(string name)
        {
            return File.Exists(name);
        }

        public static void BinaryFileInit(ref BinaryFile f)
        {
            f = new BinaryFile();
        }

        public static void Assign(BinaryFile f, string name)
        {
            f.Name = name;
        }

        /// <summary>
        /// Opens an existing file for reading.
        /// </summary>
        public static void Reset(BinaryFile f)
        {
            f.Stream = new FileStream(f.Name, FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Creates the file, or empties an existing one, for writing.
        /// </summary>
        public static void Rewrite(BinaryFile f)
        {
            f.Stream = new FileStream(f.Name, FileMode.Create, FileAccess.Write);
        }

        public static void Seek(BinaryFile f, long position)
        {
            f.Stream.Position = position;
        }

        public static void Close(BinaryFile f)
        {
            f.Stream.Close();
            f.Stream = null;
        }

        /// <summary>
        /// Writes each value's little-endian binary form: a byte as 1 byte, a uint as 4.
        /// </summary>
        public static void Write(BinaryFile f, params object[] args)
        {
            var writer = new BinaryWriter(f.Stream);
            foreach (object arg in args)
            {
                switch (arg)
                {
                    case byte b: writer.Write(b); break;
                    case uint u: writer.Write(u); break;
                    default: throw new NotSupportedException(arg.GetType().FullName);
                }
            }
        }

        /// <summary>
        /// Reads one value of type t (byte, ushort or uint) and returns it boxed as that type.
        /// </summary>
        public static object BinaryFileRead(ref BinaryFile f, Type t)
        {
            var reader = new BinaryReader(f.Stream);
            if (t == typeof(byte)) return reader.ReadByte();
            if (t == typeof(ushort)) return reader.ReadUInt16();
            if (t == typeof(uint)) return reader.ReadUInt32();
            throw new NotSupportedException(t.FullName);
        }

        public static void Randomize()
        {
            random = new System.Random();
        }

        /// <summary>
        /// Returns a uniform integer from a to b, both included.
        /// </summary>
        public static int Random(int a, int b)
        {
            return random.Next(a, b + 1);
        }

        public static int Floor(double x)
        {
            return (int)Math.Floor(x);
        }

        public static double Sin(double x)
        {
            return Math.Sin(x);
        }
    }

    /// <summary>
    /// An untyped file: its name, and the open stream between Reset or Rewrite and Close.
    /// </summary>
    public class BinaryFile
    {
        public string Name;

        public FileStream Stream;
    }

    /// <summary>
    /// Console input and output, taken from Console.In and Console.Out at each call so that
    /// redirected streams are used.
    /// </summary>
    public class IOStandardSystem : IOSystem
    {
        public int peek() { return Console.In.Peek(); }

        public char read_symbol()
        {
            int c = Console.In.Read();
            if (c == -1) throw new EndOfStreamException();
            return (char)c;
        }

        /// <summary>
        /// Skips white space and line ends, then consumes one token up to the next white space.
        /// </summary>
        private static string ReadToken()
        {
            while (Console.In.Peek() != -1 && char.IsWhiteSpace((char)Console.In.Peek())) Console.In.Read();
            var token = new StringBuilder();
            while (Console.In.Peek() != -1 && !char.IsWhiteSpace((char)Console.In.Peek())) token.Append((char)Console.In.Read());
            if (token.Length == 0) throw new EndOfStreamException();
            return token.ToString();
        }

        public void read(ref int x) { x = int.Parse(ReadToken(), CultureInfo.InvariantCulture); }
        public void read(ref double x) { x = double.Parse(ReadToken(), CultureInfo.InvariantCulture); }
        public void read(ref char x) { x = read_symbol(); }

        /// <summary>
        /// Reads the rest of the current line, leaving its end for readln.
        /// </summary>
        public void read(ref string x)
        {
            var line = new StringBuilder();
            while (Console.In.Peek() != -1 && Console.In.Peek() != '\n' && Console.In.Peek() != '\r') line.Append((char)Console.In.Read());
            x = line.ToString();
        }

        public void read(ref byte x) { x = byte.Parse(ReadToken(), CultureInfo.InvariantCulture); }
        public void read(ref sbyte x) { x = sbyte.Parse(ReadToken(), CultureInfo.InvariantCulture); }
        public void read(ref short x) { x = short.Parse(ReadToken(), CultureInfo.InvariantCulture); }
        public void read(ref ushort x) { x = ushort.Parse(ReadToken(), CultureInfo.InvariantCulture); }
        public void read(ref uint x) { x = uint.Parse(ReadToken(), CultureInfo.InvariantCulture); }
        public void read(ref long x) { x = long.Parse(ReadToken(), CultureInfo.InvariantCulture); }
        public void read(ref ulong x) { x = ulong.Parse(ReadToken(), CultureInfo.InvariantCulture); }
        public void read(ref float x) { x = float.Parse(ReadToken(), CultureInfo.InvariantCulture); }
        public void read(ref bool x) { x = bool.Parse(ReadToken()); }

        public void readln() { Console.In.ReadLine(); }

        public void write(object obj) { Console.Out.Write(obj); }

        public unsafe void write(void* p) { Console.Out.Write((IntPtr)p); }

        public void writeln() { Console.Out.WriteLine(); }
    }
}
