/*
 * Loads example.bmp, writes three filtered copies, then writes a collage of those copies with the
 * original. LoadAndProcessBmp checks the header and stores its fields in the BMP.BMP statics. It
 * also keeps the raw pixel bytes and the header bytes, and asks for four nonzero integers before
 * filtering. SaveToFile writes any pixel buffer behind that saved header and patches the size
 * fields from the same statics, so they must describe the buffer at each save. Main must call
 * InitializeRuntime, then InitializeInputFile, then LoadAndProcessBmp.
 */
using PABCSystem;
using BMP;
using NoiseFunc;
using System;
using System.Collections.Generic;
using System.IO;

namespace test
{
	//
	// Это некоторый внутренний класс, используется как контейнер для статических полей
	// подпрограммы test
	//
	[TestMarkerAttribute]
	public class test
	{
		public const string SOURCE = @"example.bmp";
		
		public const string FIRST = @"newA.bmp";
		
		public const string SECOND = @"newB.bmp";
		
		public const string THIRD = @"newC.bmp";
		
		/// <summary>
		/// Receives the collage, which is twice the source size in each direction.
		/// </summary>
		public const string OUTPUT = @"output.bmp";
		
		/// <summary>
		/// Reused: it first holds the source pixel bytes, then each output buffer in turn just
		/// before it is saved.
		/// </summary>
		public static byte[] pixelsRawArray = default(byte[]);
		
		/// <summary>
		/// The first pixelsOffset bytes of example.bmp, replayed at the start of every output file.
		/// </summary>
		public static byte[] BMPHeader = default(byte[]);
		
		public static List<List<BMP.Pixel>> glassPixels;
		
		public static List<List<BMP.Pixel>> wavePixels;
		
		public static List<List<BMP.Pixel>> randomPixels;
		
		public static List<List<BMP.Pixel>> blurPixels;
		
		/// <summary>
		/// The unfiltered grid that goes into the collage next to the three results.
		/// </summary>
		public static List<List<BMP.Pixel>> orig;
		
		public static List<List<BMP.Pixel>> GlassNoisePixels;
		
		public static List<List<BMP.Pixel>> wave;
		
		public static List<List<BMP.Pixel>> blur;
		
		public static List<List<BMP.Pixel>> all;
		
		/// <summary>
		/// Must go through BinaryFileInit in InitializeInputFile before LoadAndProcessBmp assigns
		/// it a name.
		/// </summary>
		public static PABCSystem.BinaryFile InputFile;
		
		public static bool IsInitialized = false;
		
		/// <summary>
		/// Writes the saved header and then patches the size fields, because the collage changes
		/// the file size, width, height and image size.
		/// </summary>
		public static void SaveToFile(byte[] pixels, string Filename)
		{
			// The file is initialised, then named, then opened for writing, in that order.
			PABCSystem.BinaryFile binfile = default(PABCSystem.BinaryFile);
			PABCSystem.PABCSystem.BinaryFileInit(ref binfile);
			PABCSystem.PABCSystem.Assign(binfile, Filename);
			PABCSystem.PABCSystem.Rewrite(binfile);
			for (int n = 0; n < BMPHeader.Length; n++)
			{
				// Fields not patched below, such as the bit count, come unchanged from
				// example.bmp.
				PABCSystem.PABCSystem.Write(binfile, new object[] { BMPHeader[n] });
			}
			// Offset 2 is the file-size field; offsets 18, 22 and 34 are the width, height and
			// image-size fields that LoadAndProcessBmp reads back.
			PABCSystem.PABCSystem.Seek(binfile, 2L);
			// For example, with pixelsOffset 54 and a 192-byte buffer, 246 is written.
			PABCSystem.PABCSystem.Write(binfile, new object[] { (uint)(BMP.BMP.pixelsOffset + pixels.Length) });
			PABCSystem.PABCSystem.Seek(binfile, 18L);
			PABCSystem.PABCSystem.Write(binfile, new object[] { BMP.BMP.width });
			PABCSystem.PABCSystem.Seek(binfile, 22L);
			PABCSystem.PABCSystem.Write(binfile, new object[] { BMP.BMP.height });
			PABCSystem.PABCSystem.Seek(binfile, 34L);
			PABCSystem.PABCSystem.Write(binfile, new object[] { BMP.BMP.sizeimage });
			// The seeks above leave the position inside the header, so it returns to pixelsOffset
			// before the pixel bytes go out.
			PABCSystem.PABCSystem.Seek(binfile, BMP.BMP.pixelsOffset);
			for (int j = 0; j < pixels.Length; j++)
			{
				PABCSystem.PABCSystem.Write(binfile, new object[] { pixels[j] });
			}
			PABCSystem.PABCSystem.Close(binfile);
		}
		
		public static void LoadAndProcessBmp()
		{
			var waveCoefficient = default(int);
			var randomWaveCoefficient = default(int);
			var glassCoefficient = default(int);
			var blurDivision = default(int);
			#region
			// Any failed check below returns before a file is written.
			if (!PABCSystem.PABCSystem.FileExists(test.SOURCE))
			{
				PABCSystem.PABCSystem.Writeln(@"File example.bmp does not exist");
				return;
			}
			PABCSystem.PABCSystem.Assign(test.InputFile, test.SOURCE);
			PABCSystem.PABCSystem.Reset(test.InputFile);
			BMP.BMP.typeNum = (ushort)PABCSystem.PABCSystem.BinaryFileRead(ref test.InputFile, typeof(ushort));
			// Any other first 16-bit value closes the file and ends the run.
			if (BMP.BMP.typeNum != 19778 && BMP.BMP.typeNum != 16973)
			{
				PABCSystem.PABCSystem.Writeln(@"This is not BMP file! Fail");
				PABCSystem.PABCSystem.Close(test.InputFile);
				return;
			}
			// Fields are read at their standard BMP header offsets: 10 pixel-data offset, 18
			// width, 22 height, 28 bits per pixel, 34 image size.
			PABCSystem.PABCSystem.Seek(test.InputFile, 10L);
			BMP.BMP.pixelsOffset = (uint)PABCSystem.PABCSystem.BinaryFileRead(ref test.InputFile, typeof(uint));
			PABCSystem.PABCSystem.Seek(test.InputFile, 18L);
			BMP.BMP.width = (uint)PABCSystem.PABCSystem.BinaryFileRead(ref test.InputFile, typeof(uint));
			PABCSystem.PABCSystem.Seek(test.InputFile, 22L);
			BMP.BMP.height = (uint)PABCSystem.PABCSystem.BinaryFileRead(ref test.InputFile, typeof(uint));
			PABCSystem.PABCSystem.Seek(test.InputFile, 28L);
			BMP.BMP.bitCount = (ushort)PABCSystem.PABCSystem.BinaryFileRead(ref test.InputFile, typeof(ushort));
			// The padding rule and the collage byte count below both assume three bytes per pixel.
			if (!(BMP.BMP.bitCount == 24))
			{
				PABCSystem.PABCSystem.Writeln(@"Only BMP-24");
				PABCSystem.PABCSystem.Close(test.InputFile);
				return;
			}
			PABCSystem.PABCSystem.Seek(test.InputFile, 34L);
			BMP.BMP.sizeimage = (uint)PABCSystem.PABCSystem.BinaryFileRead(ref test.InputFile, typeof(uint));
			// The buffer is sized from the header's image-size field, which includes the row
			// padding; an uncompressed file may hold zero there, and then the size of the padded
			// rows is taken.
			if (BMP.BMP.sizeimage == 0)
				BMP.BMP.sizeimage = (BMP.BMP.width * 3u + BMP.BMP.width % 4u) * BMP.BMP.height;
			pixelsRawArray = new byte[BMP.BMP.sizeimage];
			PABCSystem.PABCSystem.Seek(test.InputFile, BMP.BMP.pixelsOffset);
			for (int k = 0; k < BMP.BMP.sizeimage; k++)
			{
				pixelsRawArray[k] = (byte)PABCSystem.PABCSystem.BinaryFileRead(ref test.InputFile, typeof(byte));
			}
			BMPHeader = new byte[BMP.BMP.pixelsOffset];
			// Rewinds after the pixel data to copy every byte before pixelsOffset into BMPHeader.
			PABCSystem.PABCSystem.Seek(test.InputFile, 0L);
			for (int k = 0; k < BMP.BMP.pixelsOffset; k++)
			{
				BMPHeader[k] = (byte)PABCSystem.PABCSystem.BinaryFileRead(ref test.InputFile, typeof(byte));
			}
			PABCSystem.PABCSystem.Close(test.InputFile);
			// For 24-bit rows, the padding up to a multiple of 4 bytes equals width % 4. Width 5
			// gives 15 bytes padded to 16, and 5 % 4 = 1. Width 6 gives 18 bytes padded to 20, and
			// 6 % 4 = 2.
			BMP.BMP.additional = (int)(BMP.BMP.width % 4u);
			PABCSystem.PABCSystem.Writeln(new object[] {
			@"Width = ",
			BMP.BMP.width,
			@" | Height = ",
			BMP.BMP.height
			});
			// GetGlassNoise writes into the rows it receives, and orig must stay unfiltered for
			// the collage, so each grid comes from its own BuildPixels call.
			test.orig = BMP.BMP.BuildPixels(pixelsRawArray);
			test.glassPixels = BMP.BMP.BuildPixels(pixelsRawArray);
			test.wavePixels = BMP.BMP.BuildPixels(pixelsRawArray);
			test.randomPixels = BMP.BMP.BuildPixels(pixelsRawArray);
			test.blurPixels = BMP.BMP.BuildPixels(pixelsRawArray);
			PABCSystem.PABCSystem.Write(@"Enter glass coefficient: ");
			// A value that fails to parse prints a message and reads again. Entering 0 reads again
			// with no new prompt. End of input returns before any file is written.
			do
			{
				try
				{
					PABCSystem.PABCSystem.Read(ref glassCoefficient);
					PABCSystem.PABCSystem.Readln();
				}
				catch (EndOfStreamException)
				{
					return;
				}
				catch (Exception)
				{
					PABCSystem.PABCSystem.Writeln(@"This is an invalid value! Try again.");
				}
			} while (glassCoefficient == 0);
			PABCSystem.PABCSystem.Write(@"Enter wave coefficient: ");
			do
			{
				try
				{
					PABCSystem.PABCSystem.Read(ref waveCoefficient);
					PABCSystem.PABCSystem.Readln();
				}
				catch (EndOfStreamException)
				{
					return;
				}
				catch (Exception)
				{
					PABCSystem.PABCSystem.Writeln(@"This is an invalid value! Try again.");
				}
			} while (waveCoefficient == 0);
			PABCSystem.PABCSystem.Write(@"Enter randomWave coefficient: ");
			do
			{
				try
				{
					PABCSystem.PABCSystem.Read(ref randomWaveCoefficient);
					PABCSystem.PABCSystem.Readln();
				}
				catch (EndOfStreamException)
				{
					return;
				}
				catch (Exception)
				{
					PABCSystem.PABCSystem.Writeln(@"This is an invalid value! Try again.");
				}
			} while (randomWaveCoefficient == 0);
			// Zero is refused here because GetPixelByMask divides by this value; with the mask
			// summing to 16, a value of 16 keeps brightness.
			PABCSystem.PABCSystem.Write(@"Enter blur division: ");
			do
			{
				try
				{
					PABCSystem.PABCSystem.Read(ref blurDivision);
					PABCSystem.PABCSystem.Readln();
				}
				catch (EndOfStreamException)
				{
					return;
				}
				catch (Exception)
				{
					PABCSystem.PABCSystem.Writeln(@"This is an invalid value(default: 16)! Try again.");
				}
			} while (blurDivision == 0);
			// All three filters run and save while width and height still hold the source size,
			// because the filters loop to those statics and SaveToFile writes them into each
			// header.
			test.GlassNoisePixels = NoiseFunc.NoiseFunc.GetGlassNoise(test.glassPixels, glassCoefficient);
			pixelsRawArray = BMP.BMP.SavePixels(test.GlassNoisePixels);
			test.SaveToFile(pixelsRawArray, test.FIRST);
			test.wave = NoiseFunc.NoiseFunc.GetWaveNoise(test.wavePixels, waveCoefficient);
			pixelsRawArray = BMP.BMP.SavePixels(test.wave);
			test.SaveToFile(pixelsRawArray, test.SECOND);
			test.blur = NoiseFunc.NoiseFunc.GetBlur(test.blurPixels, blurDivision);
			pixelsRawArray = BMP.BMP.SavePixels(test.blur);
			test.SaveToFile(pixelsRawArray, test.THIRD);
			test.all = BMP.BMP.ConcatPixels(test.GlassNoisePixels, test.wave, test.blur, test.orig);
			// Doubles both sides and recomputes the padding and byte count. A 5 × 3 source becomes
			// 10 × 6, with padding 10 % 4 = 2, rows of 30 + 2 = 32 bytes and 32 × 6 = 192 bytes in
			// total. SaveToFile stores that total as the image size.
			BMP.BMP.width = BMP.BMP.width * 2u;
			BMP.BMP.height = BMP.BMP.height * 2u;
			BMP.BMP.additional = (int)(BMP.BMP.width % 4u);
			BMP.BMP.totalPixelsBytesCount = (uint)((BMP.BMP.width * 3u + BMP.BMP.additional) * BMP.BMP.height);
			BMP.BMP.sizeimage = BMP.BMP.totalPixelsBytesCount;
			pixelsRawArray = BMP.BMP.SavePixels(all);
			test.SaveToFile(pixelsRawArray, test.OUTPUT);
			#endregion
		}
		
		public static void InitializeRuntime()
		{
			// Later calls return at once, so the locale entries are added and the module
			// initializers run a single time.
			if (test.IsInitialized)
				return;
			test.IsInitialized = true;
			PABCSystem.PABCSystem.IsConsoleApplication = true;
			PABCSystem.PABCSystem.__CONFIG__.Add("locale", "ru");
			PABCSystem.PABCSystem.__CONFIG__.Add("full_locale", "ru-RU");
			PABCSystem_implementation______.PABCSystem_implementation______.Initialize();
			PABCExtensions_implementation______.PABCExtensions_implementation______.Initialize();
			BMP_implementation______.BMP_implementation______.Initialize();
			NoiseFunc_implementation______.NoiseFunc_implementation______.Initialize();
		}
		
		public static void InitializeInputFile()
		{
			PABCSystem.PABCSystem.BinaryFileInit(ref test.InputFile);
		}
		
		public static void Main()
		{
			// Runtime and module setup come first, then the input file's initialisation, then
			// loading and processing.
			test.InitializeRuntime();
			test.InitializeInputFile();
			test.LoadAndProcessBmp();
		}
	};
	
	public class TestMarkerAttribute : System.Attribute
	{
	}
}
