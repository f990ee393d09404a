/*
 * Three image filters over a pixel grid indexed [row][column], plus a helper that applies a 3×3
 * weighted mask to one neighbourhood. GetGlassNoise swaps pixels inside the grid it receives.
 * GetWaveNoise and GetBlur fill a new grid of the same shape and only read their input. Every loop
 * runs to BMP.BMP.height and BMP.BMP.width rather than to the list sizes, so those statics must
 * describe the grid before any call. GetBlur gathers each neighbourhood and hands it to
 * GetPixelByMask to get one output pixel.
 */
using System;
using PABCSystem;
using System.Collections.Generic;
using BMP;

namespace NoiseFunc {      
[NoiseFuncAttribute]
public class NoiseFunc     
{        
    /// <summary>
    /// Swaps each pixel with one glassCoefficient or 2*glassCoefficient rows below and columns to the
    /// right; with Random(1, 2) inclusive, a factor of 3 at (10, 10) picks a partner at row 13 or
    /// 16 and column 13 or 16.
    /// </summary>
    public static List<List<Pixel>> GetGlassNoise (List<List<Pixel>> pixels, int glassCoefficient)  {
        PABCSystem.PABCSystem.Randomize();
        var partnerRow = default(uint);
        var partnerColumn = default(uint);
        // The copy constructor copies only the outer list, and the row lists are still the
        // caller's own, so the swaps below also change the grid passed in.
        List<List<Pixel>> pns = new List<List<Pixel>>(pixels);
        Pixel pix = default(Pixel);
        #region UINT
        
        
        for (int n = 0; n < BMP.BMP.height; n++)
        {
            for (int p = 0; p < BMP.BMP.width; p++)
            {
                // Row and column offsets are drawn independently, so the partner may sit one step
                // down and two steps right. A pixel already moved by an earlier swap can be
                // swapped again when the loop reaches its new spot, so a colour can travel further
                // than 2*glassCoefficient.
                partnerRow = (uint)(n + PABCSystem.PABCSystem.Random(1, 2) * glassCoefficient);
                partnerColumn = (uint)(p + PABCSystem.PABCSystem.Random(1, 2) * glassCoefficient);
                try {
                    // Holds the current colours, because each Set on pns[n][p] overwrites a
                    // channel before the partner needs the old value.
                    pix = new Pixel(pns[n][p].Red, pns[n][p].Green, pns[n][p].Blue);
                    pns[n][p].SetRed(pns[(int)partnerRow][(int)partnerColumn].Red);
                    pns[(int)partnerRow][(int)partnerColumn].SetRed(pix.Red);
                    
                    pns[n][p].SetGreen(pns[(int)partnerRow][(int)partnerColumn].Green);
                    pns[(int)partnerRow][(int)partnerColumn].SetGreen(pix.Green);
                    
                    pns[n][p].SetBlue(pns[(int)partnerRow][(int)partnerColumn].Blue);
                    pns[(int)partnerRow][(int)partnerColumn].SetBlue(pix.Blue);
                }
                catch (Exception)
                {
                }
            }
        }
        
        #endregion
        return pns;
       }

    /// <summary>
    /// Moves each pixel down its column by floor(amplitude * sin(2π·column/30)), so the shift
    /// repeats every 30 columns. For example, with amplitude 5 at column 7, sin(2π·7/30) ≈ 0.9945
    /// and 5 × 0.9945 ≈ 4.97, which floors to 4, so pixel (n, 7) lands at row n + 4.
    /// </summary>
    public static List<List<Pixel>> GetWaveNoise(List<List<Pixel>> pixels, int amplitude) {
        var targetRow = default(uint);
        var targetColumn = default(uint);
        List<List<Pixel>> wns = new List<List<Pixel>>();
        List<List<Pixel>> pns = new List<List<Pixel>>();
        // pns and wns receive the same row lists, so the grid returned as wns is the one built
        // here. Every cell starts black, and a cell that no source pixel reaches stays black.
        foreach (var item in pixels)
        {
            pns.Add(new List<Pixel>());
            foreach (var elem in item)
            {
                pns[pns.Count-1].Add(new Pixel(0,0,0));
            }
            wns.Add(pns[pns.Count-1]);
        }
        
        #region
        
        for (int n = 0; n < BMP.BMP.height; n++)
        {
            for (int p = 0; p < BMP.BMP.width; p++)
            {
                targetRow = (uint)n + (uint)PABCSystem.PABCSystem.Floor(amplitude * PABCSystem.PABCSystem.Sin(2 * PABCSystem.PABCSystem.Pi * p /30));
                targetColumn = (uint)p;
                // A target row outside the grid throws inside the try and that source pixel is
                // dropped. The offset depends only on the column, so no two sources share a
                // target.
                try {
                    wns[(int)targetRow][(int)targetColumn].Red = pixels[n][p].Red;
                    wns[(int)targetRow][(int)targetColumn].Green = pixels[n][p].Green;
                    wns[(int)targetRow][(int)targetColumn].Blue = pixels[n][p].Blue;
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion
        return wns;
    }
 
    /// <summary>
    /// Weights each of the nine pixels by its mask entry, sums per channel and integer-divides by
    /// divisionNumber. The byte cast keeps only the low 8 bits. With nine reds of 200 under
    /// GetBlur's mask, the sum is 3200. A divisor of 16 gives 200, while 8 gives 400, which is
    /// stored as 144. A divisor of 0 throws DivideByZeroException.
    /// </summary>
    public static Pixel GetPixelByMask(byte[,] mask, Pixel[,] pixels, int divisionNumber)
    {
        var red = default(int);
        var green = default(int);
        var blue = default(int);
        #region
        for (int i = 0; i <= 2; i++)
        {
            for (int j = 0; j <= 2; j++)
            {
                red += mask[i,j] * pixels[i,j].Red;
                green += mask[i,j] * pixels[i,j].Green;
                blue += mask[i,j] * pixels[i,j].Blue;
            }
        }
        #endregion
        red /= divisionNumber;
        green /= divisionNumber;
        blue /= divisionNumber;
        Pixel pix = new Pixel((byte)red, (byte)green, (byte)blue);
        return pix;
    }
 
    /// <summary>
    /// Writes into a new grid and only reads the input, so every neighbourhood uses the original
    /// values and never pixels that are already blurred.
    /// </summary>
    public static List<List<Pixel>> GetBlur(List<List<Pixel>> pixels, int blurCoeff) {
        var epix = new Pixel[3,3];
        byte[,] mask = new byte[3, 3];
        List<List<Pixel>> wns = new List<List<Pixel>>();
        List<List<Pixel>> pns = new List<List<Pixel>>();
        foreach (var item in pixels)
        {
            pns.Add(new List<Pixel>());
            foreach (var elem in item)
            {  
                pns[pns.Count-1].Add(new Pixel(0,0,0));
            }
            wns.Add(pns[pns.Count-1]);
        }
        #region
        // Corners weigh 1, edges 2 and the centre 4, which sums to 16. A blurCoeff of 16 therefore
        // keeps a flat area's brightness, and a smaller value brightens it.
        for (int i = 0; i <= 2; i++)
        {
            for (int j = 0; j <= 2; j++)
            {
                    mask[i,j] = 1;
                }
        }
 
        mask[1, 1] = 4;
        mask[0, 1] = 2;
        mask[1, 0] = 2;
        mask[1, 2] = 2;
        mask[2, 1] = 2;
        
        for (int iidx = 0; iidx < BMP.BMP.height; iidx++)
        {
            for (int jidx = 0; jidx < BMP.BMP.width; jidx++)
            {
                // A neighbour outside the image is replaced by the centre pixel. At (0,0) five
                // cells take the centre, so it weighs 4+1+2+1+2+1 = 11 of the 16.
                if (iidx - 1 >= 0 && jidx - 1 >= 0) epix[0, 0] = pixels[iidx - 1][jidx - 1]; else epix[0, 0] = pixels[iidx][jidx];
                if (iidx - 1 >= 0) epix[0, 1] = pixels[iidx - 1][jidx]; else epix[0, 1] = pixels[iidx][jidx];
                if (iidx - 1 >= 0 && jidx + 1 >= 0 && iidx - 1 < BMP.BMP.height && jidx + 1 < BMP.BMP.width) epix[0, 2] = pixels[iidx - 1][jidx + 1]; else epix[0, 2] = pixels[iidx][jidx];
                
                if (jidx - 1 >= 0) epix[1, 0] = pixels[iidx][jidx - 1]; else epix[1, 0] = pixels[iidx][jidx];
                epix[1, 1] = pixels[iidx][jidx];
                if (jidx + 1 >= 0 && jidx + 1 < BMP.BMP.width) epix[1, 2] = pixels[iidx][jidx + 1]; else epix[1, 2] = pixels[iidx][jidx];
                
                if (iidx + 1 >= 0 && jidx - 1 >= 0 && iidx + 1 < BMP.BMP.height && jidx - 1 < BMP.BMP.width) epix[2, 0] = pixels[iidx + 1][jidx - 1]; else epix[2, 0] = pixels[iidx][jidx];
                if (iidx + 1 >= 0 && iidx + 1 < BMP.BMP.height) epix[2, 1] = pixels[iidx + 1][jidx]; else epix[2, 1] = pixels[iidx][jidx];
                if (iidx + 1 >= 0 && jidx + 1 >= 0 && iidx + 1 < BMP.BMP.height && jidx + 1 < BMP.BMP.width) epix[2, 2] = pixels[iidx + 1][jidx + 1]; else epix[2, 2] = pixels[iidx][jidx];
                
                // Replaces the black placeholder with the new Pixel. There is no try here, so a
                // grid smaller than BMP.BMP.height × BMP.BMP.width throws out of GetBlur.
                wns[iidx][jidx] = GetPixelByMask(mask, epix, blurCoeff); 
            }
        }
        #endregion
        return wns;
    }
}   

/// <summary>
/// Carries no data; it is applied to the NoiseFunc class above.
/// </summary>
public class NoiseFuncAttribute : System.Attribute
{
}
}
