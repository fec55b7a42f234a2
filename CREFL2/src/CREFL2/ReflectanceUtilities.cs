/*
 * Static helpers for the reflectance code: array type conversion, FFT wrappers around
 * Audio.SigPro, complex division and dB conversion, min and max search, and text-file reading,
 * writing and parsing. Complex arrays are interleaved, with the real part at an even index and the
 * imaginary part at the next one, so N complex values take 2N floats. File errors are caught
 * rather than thrown. They are shown in a message box or, when a stimulus list is read, dropped
 * silently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace CREFL2
{
    public class ReflectanceUtilities
    {
        public static float[] DoublesToFloats(double[] input) //utility to convert a double [] to float []
        {
            if (input == null) { return null; } // input can't be null

            float[] output = new float[input.Length]; //get length of Double[]
            for (int i = 0; i < input.Length; i++) //Convert
            {
                output[i] = (float)input[i];
            }
            return output;
        }

        /// <summary>
        /// Puts each real sample at an even index with a zero imaginary part and transforms the
        /// buffer in place with N = arr.Length. It returns the magnitudes of the first N/2+1 bins;
        /// N 8 gives a 16-float buffer and 5 magnitudes. An empty array fails at the fixed
        /// statement, as element 0 does not exist.
        /// </summary>
        public unsafe static float[] GetFFT(float[] arr)
        {
            float[] buff_c = new float[arr.Length*2];
           
            float[] output;

            for (int i = 0; i < arr.Length; i++)
            {
                buff_c[2 * i] = arr[i];
            }
            fixed (float* pinned_buff_c = &buff_c[0])
            {
                Audio.SigPro.sp_fft(pinned_buff_c, arr.Length);
            }

            output = new float[(buff_c.Length / 2)/2+1];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = (float) Math.Sqrt(buff_c[2*i]*buff_c[2*i] + buff_c[2*i+1]*buff_c[2*i+1]);
            }
            return output;
        }

        /// <summary>
        /// Packs and transforms the input as GetFFT does; sp_cph then reads the transformed buffer
        /// and writes arr.Length values into output.
        /// </summary>
        public unsafe static float[] GetPhase(float[] arr)
        {
            float[] buff_c = new float[arr.Length * 2];
            float[] output = new float[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                buff_c[2 * i] = arr[i];
            }
            fixed (float* pinned_buff_c = &buff_c[0])
            {
                Audio.SigPro.sp_fft(pinned_buff_c, arr.Length);
            }

            fixed (float* _Data = &buff_c[0], _Output = &output[0])
            {
                Audio.SigPro.sp_cph(_Data, _Output, arr.Length);
            }
            return output;
        }

        /// <summary>
        /// Unlike GetFFT, returns the whole interleaved spectrum of 2N floats, the layout cdiv and
        /// cdB take.
        /// </summary>
        public unsafe static float[] cFFT(float[] input)
        {
            float[] fft_in = new float[input.Length*2];
          
            for (int i = 0; i < input.Length; i++)
            {
                fft_in[2 * i] = input[i];
            }

            fixed (float* pinned_buff_c = &fft_in[0])
            {
                Audio.SigPro.sp_fft(pinned_buff_c, input.Length);

            }
            return fft_in;
        }

        /// <summary>
        /// Works out 20·log10 of the magnitude of every interleaved complex value, then returns
        /// only the first x.Length/4 of them; x of 16 floats gives 8 levels, and levels 0 to 3 come
        /// back. A zero magnitude gives negative infinity.
        /// </summary>
        public static float[] cdB(float[] x)
        {
            float[] levels = new float[x.Length / 2];
            float[] firstHalf = new float[x.Length / 4];

           
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i] = (float)(Math.Log10(Math.Sqrt(x[2 * i] * x[2 * i] + x[2 * i + 1] * x[2 * i + 1]))) * 20.0f;
            }


            for (int i = 0; i < firstHalf.Length; i++)
            {
                firstHalf[i] = levels[i];
            }
            return firstHalf;
         
        }

        /// <summary>
        /// Divides x by y value by value, multiplying by the conjugate of y over its squared
        /// magnitude; (1+2i)/(1+1i) gives real (1+2)/2 = 1.5 and imaginary (2-1)/2 = 0.5. y must be
        /// at least as long as x, and a zero value in y gives NaN or infinity.
        /// </summary>
        public static float[] cdiv(float[] x, float[] y)
        {
            float[] real1 = new float[x.Length / 2];
            float[] imag1 = new float[x.Length / 2];
            float[] real2 = new float[x.Length / 2];
            float[] imag2 = new float[x.Length / 2];

            float[] realOut = new float[x.Length / 2];
            float[] imagOut = new float[x.Length / 2];

            float[] TF = new float[x.Length];
         
            for (int i = 0; i < real1.Length; i++)
            {
                real1[i] = x[2 * i];
                imag1[i] = x[2 * i + 1];
                real2[i] = y[2 * i];
                imag2[i] = y[2 * i + 1];
            }

            for (int i = 0; i < real1.Length; i++)
            {
                realOut[i] = (real1[i] * real2[i] + imag1[i] * imag2[i]) / (real2[i] * real2[i] + imag2[i] * imag2[i]);
                imagOut[i] = (imag1[i] * real2[i] - real1[i] * imag2[i]) / (real2[i] * real2[i] + imag2[i] * imag2[i]);
            }
            for (int i = 0; i < real1.Length; i++)
            {
                TF[2 * i] = realOut[i];
                TF[2 * i + 1] = imagOut[i];
            }
            return TF;
        }

        /// <summary>
        /// Turns linear magnitudes into dB as 20·log10: 0.1 gives -20, zero gives negative infinity
        /// and a negative value gives NaN.
        /// </summary>
        public static float[] absTodB(float[] input)
        {
            if (input == null) { return null; } // input can't be null

            float[] dB = new float[input.Length];
            for (int i = 0; i < input.Length; i++) //Convert
            {
               
                dB[i] = (float)(Math.Log10(input[i])) * 20;
            }
            return dB;
        }


        public static double[] FloatsToDoubles(float[] input) //utility to convert a float [] to double []
        {
            if (input == null) { return null; } // input can't be null

            double[] output = new double[input.Length]; //get length of Float[]
            for (int i = 0; i < input.Length; i++) //Convert
            {
                output[i] = input[i];
            }
            return output;
        }

        /// <summary>
        /// Needs at least one element, since it starts from x[0]; the float result is widened to
        /// double.
        /// </summary>
        public static double GetMax(float[] x)
        {
            float maximum = x[0];   // start with the first value
            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] > maximum)
                {
                    maximum = x[i];   // new maximum
                }
            }
            return maximum;
        }

        /// <summary>
        /// Starts at 50 and accepts only values above -100, so values at or below -100, negative
        /// infinity included, are skipped; {-120, 10, 60} gives 10, and an array with nothing below
        /// 50 gives 50.
        /// </summary>
        public static double GetMin(float[] x)
        {
            float minimum = 50; 
            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] < minimum && x[i] > -100)
                {
                    minimum = x[i];   // new minimum
                }
            }
            return minimum;
        }

        /// <summary>
        /// Skips two lines, then reads each later line as three space-separated numbers, with field
        /// j of line i going to CompMatrix[j][i-2]; "100  0.5 -3" gives 100, 0.5 and -3. Missing or
        /// unparsable fields become 0, tabs do not separate fields, and a line must have no more
        /// than three fields or strings overflows.
        /// </summary>
        public static double[][] GetThevenins(string filename)
        {
            // On a read failure, or a file of fewer than three lines, the columns come back empty.
            List<string> original = ReadFile(filename, true);
            double[][] CompMatrix = new double[3][];

            // Math.Max keeps the length at zero when the file has fewer than two lines.
            for (int i = 0; i < 3; i++)
                CompMatrix[i] = new double[Math.Max(0, original.Count-2)];

            for(int i = 2; i < original.Count; i++)
            {
                string str = original[i];

                str = str.Trim(); //trim white spaces

                string[] _strings = str.Split(' '); //split using "space" as the delimeter
                string[] strings = new string[3];

                int x = 0;

                for (int j = 0; j < _strings.Length; j++) //remove white spaces in the array
                {
                    if (_strings[j] != string.Empty)
                    {
                        strings[x] = _strings[j];
                        x++;
                    }
                }
                for (int j = 0; j < 3; j++)
                {
                    // double.TryParse follows the current culture, so the decimal separator
                    // depends on it.
                    double.TryParse(strings[j], out CompMatrix[j][i-2]);
                }
            }

            return CompMatrix;
        }

        /// <summary>
        /// Returns the lines read before any exception, so a missing file gives an empty list; the
        /// message box appears only when reportError is true.
        /// </summary>
        private static List<string> ReadFile(string filename, bool reportError)
        {
            List<string> lines = new List<string>();
            try
            {
                using (StreamReader reader = new StreamReader(filename))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        lines.Add(line);
                    }
                }
            }
            catch (Exception ex)
            {
                if (reportError)
                {
                    MessageBox.Show("The file could not be read: " + ex.Message);
                }
            }

            return lines;
        }

        /// <summary>
        /// Creates or overwrites the file, one list item per line.
        /// </summary>
        public static void WriteFile(string filename, List<string> list)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(filename))
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        writer.WriteLine(list[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error writting to file: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the header lines, then one row per list1 item: the index right-aligned in 3
        /// characters and both values rounded to two decimals and right-aligned in 7. Index 5 with
        /// 1.234 and -0.5 gives fields 5, 1.23 and -0.50. list2 must be at least as long as list1.
        /// </summary>
        public static void WriteFile(string filename, List<float> list1, List<float> list2, List<string> header)
        {
            try
            {
                string value1, value2, line;
                using (StreamWriter writer = new StreamWriter(filename))
                {
                    for (int i = 0; i < header.Count; i++)
                    {
                        writer.WriteLine(header[i]);
                    }
                    for (int i = 0; i < list1.Count; i++)
                    {
                        value1 = list1[i].ToString("0.00");
                        value2 = list2[i].ToString("0.00");
                        line = string.Format(" {0,3}      {1,7}      {2,7}",i, value1, value2);
                        writer.WriteLine(line);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error writting to file: " + ex.Message);
            }
        }

        //for loading stimulus list file
        public static List<LST> toLST(string filename)
        {
            // Read errors are ignored here, so a missing file gives an empty list.
            List<string> list = ReadFile(filename, false);
            List<LST> lst_list = new List<LST>();

            for (int i = 0; i < list.Count; i++)
            {
                LST lst = new LST();
                string str = list[i];

                //if the line does not contain ';' which is the comment in .lst file
                if (!str.Contains(";"))
                {
                    // Each line holds name, attenuation, repetitions and sets: "tone1 20 4 2"
                    // gives stmfn tone1, attn 20, reps 4 and sets 2. Missing or unparsable numbers
                    // become 0, stmint is left unset, and more than four fields overflows strings.
                    string[] _strings = str.Split(' '); //split using "space" as the delimeter
                    string[] strings = new string[4];
                    int[] lst_arr = new int[3];

                    int x = 0;

                    for (int j = 0; j < _strings.Length; j++) //remove white spaces in the array
                    {
                        // Only a token that is exactly one tab is dropped; a tab joined to other
                        // text stays in the token.
                        if (_strings[j] != string.Empty && _strings[j] != "\t") 
                        {
                            strings[x] = _strings[j];
                            x++;
                        }
                    }

                    // Blank or space-only lines leave strings[0] null and add no record.
                    if (strings[0] != null) //if the line is not empty
                    {
                        lst.stmfn = strings[0];
                        int.TryParse(strings[1], out lst_arr[0]);
                        int.TryParse(strings[2], out lst_arr[1]);
                        int.TryParse(strings[3], out lst_arr[2]);

                        lst.attn = lst_arr[0];
                        lst.reps = lst_arr[1];
                        lst.sets = lst_arr[2];

                        lst_list.Add(lst);
                    }
                }
                
            }


            return lst_list;
        }
    }

}
