/*
 * Reads and writes PRB variable files through native calls into sigpro.dll and cavcal.dll. A load
 * asks for a variable count and a pointer to a native array of VAR descriptors, steps through that
 * array with a fixed stride, and converts each variable's buffer into a managed value chosen by
 * its name. The results are folded into a csVAR whose OriginalVar keeps the native descriptors.
 * SavePRBVariable writes csVAR's fields back through those same data pointers, in descriptor
 * order, and hands the array to sp_mat_save. A csVAR built without a load allocates fresh
 * descriptors the first time OriginalVar is read. SaveCal instead flattens the calibration arrays
 * and passes them with the scalar values to cavcal.dll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace MatLoadSave
{
    /// <summary>
    /// Entry points for the PRB round trip: LoadPRBVariable and GetArrayOfStruct read,
    /// SavePRBVariable writes back in place, and SaveCal writes through cavcal.dll.
    /// </summary>
    public class MatLoadSave
    {
        /// <summary>
        /// This method serializes a PRB file into structures of type VAR. The content is then combined and copied to a "csvar" structure for easy access of properties in it.
        /// </summary>
        /// <param name="filename">The file name (*.prb)</param>
        /// <returns>csVAR - A class representing all properties in the PRB is returned.</returns>
        public static csVAR LoadPRBVariable(string filename)
        {
            
            // The variable count comes from a separate native call on the same file name, and it
            // becomes the length that GetArrayOfStruct walks. The count and the loaded array must
            // describe the same file, or the walk reads past the native array or stops short of
            // it.
            int sz = MatSave.sp_mat_size(MatSave.ConvertToByteArray(filename));
            
            
            // Returns the base address of a contiguous native array of VAR structs. Each struct's
            // data field points into native memory, and the csVAR built from this pointer keeps
            // using that memory.
            IntPtr ptrSt = MatSave.sp_mat_load(MatSave.ConvertToByteArray(filename));
            

            return GetArrayOfStruct(ptrSt, sz);
        }

        /// <summary>
        /// This is used to simplify the flat structure of VAR.
        /// </summary>
        /// <param name="prbvar">The structure of type VAR[]</param>
        /// <param name="prbdata">Used to hold the data parsed from VAR</param>
        /// <returns></returns>
        private static csVAR PopulateCSVar(MatSave.VAR[] prbvar, ArrayList prbdata)
        {
            csVAR var = new csVAR();
            // The loaded descriptors are stored so that SavePRBVariable can later write into the
            // same native buffers, and so that OriginalVar's getter does not allocate new ones.
            var.OriginalVar = prbvar;

            // Only names whose first three characters are exactly "cal" or "dif" are counted here,
            // and those counts size the jagged arrays. Every name must have at least three
            // characters, or Substring throws ArgumentOutOfRangeException before the loop starts.
            int ncal = prbvar.Count(n => n.name.Substring(0, 3) == "cal");
            int ndif = prbvar.Count(n => n.name.Substring(0, 3) == "dif");

            double[][] cal = new double[ncal][];
            double[][] dif = new double[ndif][];

            var.cal = cal;
            var.dif =  dif;
            
            for (int i = 0; i < prbvar.Length; i++)
            {
                // prbdata[i] belongs to prbvar[i], because GetArrayOfStruct adds exactly one entry
                // per descriptor. The cast used in each branch must match the type that
                // GetArrayOfStruct stored for that name.
                switch (prbvar[i].name.ToLower())
                {
                    case "emav_cal":
                        var.EMAV_CAL = Convert.ToDouble(prbdata[i]);
                        break;
                    case "npts":
                        var.npts = Convert.ToDouble(prbdata[i]);
                        break;
                    case "reps":
                        var.reps = Convert.ToDouble(prbdata[i]);
                        break;
                    case "ncav":
                        var.ncav = Convert.ToDouble(prbdata[i]);
                        break;
                    case "nsrc":
                        var.nsrc = Convert.ToDouble(prbdata[i]);
                        break;
                    case "nadc":
                        var.nadc = Convert.ToDouble(prbdata[i]);
                        break;
                    case "sets":
                        var.sets = Convert.ToDouble(prbdata[i]);
                        break;
                    case "rate":
                        var.rate = Convert.ToDouble(prbdata[i]);
                        break;
                    case "atten":
                    case "attn":
                        var.attn = Convert.ToDouble(prbdata[i]);
                        break;
                    case "adsn":
                        var.adsn = Convert.ToDouble(prbdata[i]);
                        break;
                    case "da1sn":
                        var.da1sn = Convert.ToDouble(prbdata[i]);
                        break;
                    case "da2sn":
                        var.da2sn = Convert.ToDouble(prbdata[i]);
                        break;
                    case "mpsn":
                        var.mpsn = Convert.ToDouble(prbdata[i]);
                        break;
                    case "scale":
                        var.scale = Convert.ToDouble(prbdata[i]);
                        break;
                    case "diam":
                        var.diam = Convert.ToDouble(prbdata[i]);
                        break;
                    case "temp":
                        var.temp = Convert.ToDouble(prbdata[i]);
                        break;                      
                    // Both spellings of the file-name variable fill the same stmfn property.
                    case "stimfn":
                    case "stmfn":
                        var.stmfn = prbdata[i].ToString();
                        break;
                    case "stim":
                        short[] stimdata = (short[])prbdata[i];
                        var.stim = stimdata.Select(currval => (double)currval).ToArray();
                        break;
                    default:
                        // Names that match no keyword are sorted by prefix. A calNN or difNN
                        // variable goes to the slot given by its two-digit suffix.
                        switch (prbvar[i].name.Substring(0, 3).ToLower())
                        {
                            case "cal":
                                // Characters 3 and 4 of the name give a one-based index. For
                                // example, "cal07" parses to 7 and fills cal[6]. The suffix must
                                // be digits no larger than ncal, or Convert or the array store
                                // throws.
                                int calindex = Convert.ToInt32(prbvar[i].name.Substring(3, 2));
                                int[] currentCALData = (int[])prbdata[i];

                                double[] cl = currentCALData.Select(a => (double)a).ToArray();
                                cal[calindex-1] = cl;
                                break;
                            case "dif":
                                int difindex = Convert.ToInt32(prbvar[i].name.Substring(3, 2));
                                int[] currentDIFData = (int[])prbdata[i];
                                double[] dif1 = currentDIFData.Select(curdif => (double)curdif).ToArray();
                                dif[difindex-1] = dif1;
                                break;
                            default:
                                // An unrecognised name only produces a message box, and no csVAR
                                // field is set for it.
                                MessageBox.Show("Invalid format" + prbvar[i].name);
                                break;
                        }
                        break;
                }
            }

            return var;
            }

        /// <summary>
        /// This method inspects the deserialized structures and parses it to native datatypes like int, int[], double, double[]... and calls populatecsvar to merge all parsed data to csvar and return it
        /// </summary>
        /// <param name="pointerToStruct">The intptr pointer returned by sp_mat_load.</param>
        /// <param name="length">The length of the array of structures.</param>
        /// <returns>csVAR</returns>
        public static csVAR GetArrayOfStruct(IntPtr pointerToStruct, int length)
        {
            // The stride between descriptors is the marshaled size of VAR. With Pack = 1 there is
            // no padding, so this is two pointers plus 12 bytes: 28 in a 64-bit process and 20 in
            // a 32-bit one. Element 3 therefore starts at base + 84 on 64-bit.
            int nextOffset = Marshal.SizeOf(typeof(MatSave.VAR));

            MatSave.VAR[] prbvar = new MatSave.VAR[length];
            IntPtr pointerToModify = pointerToStruct;

            // Holds one parsed value per descriptor, in the same order, so PopulateCSVar can index
            // both arrays with the same i.
            var prbdata = new ArrayList(length);

        for (int i = 0; i < length; i++)
            {
                pointerToModify = new IntPtr(pointerToStruct.ToInt64() + i * nextOffset);
                // PtrToStructure copies the descriptor and marshals the name into a managed
                // string. The data field is still a raw pointer into native memory, and later
                // writes go through it.
                prbvar[i] = (MatSave.VAR)Marshal.PtrToStructure(pointerToModify,typeof(MatSave.VAR));
                string name = prbvar[i].name.ToLower();
                switch (name)
                {                    
                    case "emav_cal":
                    case "npts":
                    case "reps":
                    case "ncav":
                    case "nsrc":
                    case "nadc":
                    case "sets":
                        // Only the first int16 of the buffer is read. It is kept as a decimal
                        // string, which PopulateCSVar converts back.
                        prbdata.Add(Marshal.ReadInt16(prbvar[i].data).ToString());
                        break;
                    case "rate":
                    case "atten":
                    case "attn":
                    case "adsn":
                    case "da1sn":
                    case "da2sn":
                    case "mpsn":
                    case "scale":
                    case "diam":
                    case "temp":
                        // All rows × cols floats are copied, but only the first one is kept as the
                        // variable's value.
                        int sz = prbvar[i].rows * prbvar[i].cols;
                        float[] readData = new float[sz];
                        Marshal.Copy(prbvar[i].data, readData, 0, sz);
                        prbdata.Add(readData[0]);
                        break;
                    case "stimfn":
                    case "stmfn":
                        // The text is stored one character per double. A 1 × 12 name is read as 12
                        // doubles, and each one is cast to the char with that code.
                        sz = prbvar[i].rows * prbvar[i].cols;
                        char[] readDataS = new char[sz];
                        double[] ds = new double[sz];
                        Marshal.Copy(prbvar[i].data, ds, 0, sz);
                        for (int j = 0; j < sz; j++)
                            readDataS[j] = (char)ds[j];
                        prbdata.Add(new string(readDataS));
                        break;
                    case "stim":
                        // stim is read as rows int16 samples. The cols count is not used for this
                        // variable.
                        int stimml = prbvar[i].rows;
                        short[] stimdata = new short[stimml];
                        Marshal.Copy(prbvar[i].data, stimdata, 0, stimml);
                        prbdata.Add(stimdata);
                        break;
                    default:
                        switch (prbvar[i].name.Substring(0, 3).ToLower())
                        {
                            case "cal":
                                // Each calibration column is read as rows int32 values. dif
                                // columns below are read the same way.
                                int count = prbvar[i].rows;
                                int[] readintegerData = new int[count];
                                Marshal.Copy(prbvar[i].data, readintegerData, 0, count);
                                prbdata.Add(readintegerData);
                                break;
                            case "dif":
                                int difcount = prbvar[i].rows;
                                int[] readintegerDIFData = new int[difcount];
                                Marshal.Copy(prbvar[i].data, readintegerDIFData, 0, difcount);
                                prbdata.Add(readintegerDIFData);
                                break;
                            default:
                                MessageBox.Show("Invalid format" + prbvar[i].name);
                                // A null is added so that indices in prbdata stay aligned with
                                // prbvar.
                                prbdata.Add(null);
                                break;
                        }
                        break;
                }
            }
            return PopulateCSVar(prbvar, prbdata);
        }

        /// <summary>
        /// This method is used paste the properties from csVAR to the VAR struct in the same order in which they were read.
        /// </summary>
        /// <param name="filename">The PRB file name</param>
        /// <param name="cvar">The class representing a PRB that will be serialized.</param>
        public static void SavePRBVariable(string filename,csVAR cvar)
        {
            // OriginalVar returns either the descriptors from a load or freshly allocated ones.
            // Their data pointers are the buffers written below, in place, before the array goes
            // to sp_mat_save.
            MatSave.VAR[] orig = cvar.OriginalVar;
            for (int i=0;i<orig.Length;i++)
            {
                string name = orig[i].name.ToLower();
                switch (name)
                {
                    case "emav_cal":                        
                        // Convert.ToInt16 rounds to the nearest integer, with halves going to
                        // even, so 12.5 becomes 12. It throws OverflowException for values outside
                        // -32768..32767.
                        Marshal.WriteInt16(orig[i].data, Convert.ToInt16(cvar.EMAV_CAL));
                        break;
                    case "npts":
                        Marshal.WriteInt16(orig[i].data, Convert.ToInt16(cvar.npts));
                        break;
                    case "reps":
                        Marshal.WriteInt16(orig[i].data, Convert.ToInt16(cvar.reps));
                        break;
                    case "ncav":
                        Marshal.WriteInt16(orig[i].data, Convert.ToInt16(cvar.ncav));
                        break;
                    case "nsrc":
                        Marshal.WriteInt16(orig[i].data, Convert.ToInt16(cvar.nsrc));
                        break;
                    case "nadc":
                        Marshal.WriteInt16(orig[i].data, Convert.ToInt16(cvar.nadc));
                        break;
                    case "sets":
                        Marshal.WriteInt16(orig[i].data, Convert.ToInt16(cvar.sets));
                        break;
                    case "rate":
                        // Each float variable writes a single element, narrowed with
                        // Convert.ToSingle, into the first slot of its native buffer.
                        Marshal.Copy(new float[]{ Convert.ToSingle(cvar.rate) },0,orig[i].data,1);
                        break;
                    case "atten":
                    case "attn":
                        Marshal.Copy(new float[] { Convert.ToSingle(cvar.attn) }, 0, orig[i].data, 1);
                        break; 
                    case "adsn":
                        Marshal.Copy(new float[] { Convert.ToSingle(cvar.adsn) }, 0, orig[i].data, 1);
                        break; 
                    case "da1sn":
                        Marshal.Copy(new float[] { Convert.ToSingle(cvar.da1sn) }, 0, orig[i].data, 1);
                        break;
                    case "da2sn":
                        Marshal.Copy(new float[] { Convert.ToSingle(cvar.da2sn) }, 0, orig[i].data, 1);
                        break; 
                    case "mpsn":
                       Marshal.Copy(new float[] { Convert.ToSingle(cvar.mpsn) }, 0, orig[i].data, 1);
                        break; 
                    case "scale":
                        Marshal.Copy(new float[] { Convert.ToSingle(cvar.scale) }, 0, orig[i].data, 1);
                        break; 
                    case "diam":
                        Marshal.Copy(new float[] { Convert.ToSingle(cvar.diam) }, 0, orig[i].data, 1);
                        break; 
                    case "temp":
                        Marshal.Copy(new float[] { Convert.ToSingle(cvar.temp) }, 0, orig[i].data, 1);
                        break;                      
                    case "stimfn":
                    case "stmfn":
                        double[] data = cvar.stmfn.Select(c => (double)c).ToArray();
                        // The count written is limited to the rows × cols characters the buffer
                        // was sized for. With a 12-character buffer, a 20-character name writes 12
                        // characters, and an 8-character name rewrites only the first 8 slots.
                        Marshal.Copy(data, 0, orig[i].data, Math.Min(cvar.stmfn.Length, Math.Max(0, orig[i].rows * orig[i].cols)));
                        break;
                    case "stim":
                        // Each sample is rounded and range-checked by Convert.ToInt16. At most
                        // rows samples are copied, so a longer stim array is truncated to the
                        // buffer length.
                        var currentData = cvar.stim.Select(currval => Convert.ToInt16(currval)).ToArray();
                        Marshal.Copy(currentData, 0, orig[i].data, Math.Min(currentData.Length, Math.Max(0, orig[i].rows)));
                        break;
                    default:
                        switch (orig[i].name.Substring(0, 3).ToLower())
                        {
                            case "cal":
                                // The same two-digit suffix that placed the column during loading
                                // selects it here. For example, "cal03" uses cal[2].
                                int calindex = Convert.ToInt32(orig[i].name.Substring(3, 2));
                                double[] calList = cvar.cal[calindex-1];
                                // The cast truncates toward zero, unlike Convert's rounding above,
                                // so 2.7 is written as 2 and -2.7 as -2.
                                int[] calupdate = calList.Select(a => (int)a).ToArray();
                                Marshal.Copy(calupdate, 0, orig[i].data, Math.Min(calupdate.Length, Math.Max(0, orig[i].rows)));
                                break;
                            case "dif":
                                int difindex = Convert.ToInt32(orig[i].name.Substring(3, 2));
                                double[] difList = cvar.dif[difindex-1];
                                int[] difupdate = difList.Select(a => (int)a).ToArray();
                                Marshal.Copy(difupdate, 0, orig[i].data, Math.Min(difupdate.Length, Math.Max(0, orig[i].rows)));
                                break;
                            default:
                                MessageBox.Show("Invalid format" + orig[i].name);
                                break;
                        }
                        break;
                }
            }
            // The whole descriptor array is passed, including the updated buffers, and the file
            // name is sent as NUL-terminated bytes.
            MatSave.sp_mat_save(MatSave.ConvertToByteArray(filename),orig);
        }

        /// <summary>
        /// call the dll cavcal.dll to save the calibration data as a PRB.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="var">The CLASS representing all the properties in a PRB. This is typically all the content to be dumped into a PRB file.</param>
        public static void SaveCal(string filename, csVAR var)
        {                
            // For a jagged array, GetLength(0) is the number of columns. Every column is assumed
            // to have the length of cal[0], so cal needs at least one entry and equal lengths
            // throughout.
            int r1 = var.cal.GetLength(0);// rows of double per array
            int c1 = var.cal[0].Length;//column of double per array
            float[] calarray = new float[r1 * c1];

            // Flattens the columns one after another into the float array. With 3 columns of 4
            // values, cal[2][1] lands at 2 × 4 + 1 = 9.
            for (int i = 0; i < r1; i++)
                for (int j = 0; j < c1; j++)
                    calarray[i * c1 + j] = (float)var.cal[i][j];            


            // dif is flattened in the same way as cal, using the length of dif[0].
            int r2 = var.dif.GetLength(0);// rows of double per array
            int c2 = var.dif[0].Length;//column of double per array
            float[] difarray = new float[r2 * c2];

            for (int i = 0; i < r2; i++)
                for (int j = 0; j < c2; j++)
                    difarray[i * c2 + j] = (float)var.dif[i][j];                    
            

            float[] stm = Array.ConvertAll<double, float>(var.stim, (e)=>(float)e);
            // Arguments are matched by position to the native signature: rate, attn, mpsn, diam,
            // temp and scale fill fs, at, mp, dc, tc and sc. Count fields are rounded to int by
            // Convert.ToInt32.
            MatSave.save_cal_nosoundcardwithdifference(stm, calarray, difarray, var.rate, var.attn, var.mpsn, var.diam, var.temp, var.scale,
                var.adsn, var.da1sn, var.da2sn, Convert.ToInt32(var.reps), Convert.ToInt32(var.sets), Convert.ToInt32(var.npts),
                Convert.ToInt32(var.ncav), Convert.ToInt32(var.nsrc), Convert.ToInt32(var.nadc),
                MatSave.ConvertToByteArray(var.stmfn), MatSave.ConvertToByteArray(filename));
        }
    }

    /// <summary>
    /// A class representative of the properties in a PRB. This is used to modify and dump properties in a serialized manner.
    /// </summary>
    public class csVAR
    {
        #region simple properties

        /// <summary>
        /// The managed view of a PRB's variables. Counts are held as doubles, even though the file
        /// stores them as int16.
        /// </summary>
        public double EMAV_CAL { get; set; }
        public double adsn { get; set; }
        public double attn { get; set; }
        /// <summary>
        /// cal and dif hold one inner array per calNN or difNN variable, indexed by NN - 1.
        /// </summary>
        public double[][] cal { get; set; }
        public double[][] dif { get; set; }
        public double da1sn { get; set; }
        public double da2sn { get; set; }
        public double diam { get; set; }
        public double mpsn { get; set; }
        public double nadc { get; set; }
        public double ncav { get; set; }
        public double npts { get; set; }
        public double nsrc { get; set; }
        public double rate { get; set; }
        public double reps { get; set; }
        public double scale { get; set; }
        public double sets { get; set; }
        public double[] stim { get; set; }
        public string stmfn { get; set; }
        public double temp { get; set; }

        #endregion

        #region complex properties
        /// <summary>
        /// Stays null for a csVAR built by hand until the getter first builds descriptors. After a
        /// load it holds the loaded descriptors.
        /// </summary>
        private MatSave.VAR[] _OriginalVar;
        public MatSave.VAR[] OriginalVar
        {
            get
            {
                // The lazy build reads stim, stmfn, cal and dif to size the buffers. Those must be
                // set before the first read, and later changes to their lengths do not resize
                // buffers that already exist.
                if(_OriginalVar==null)
                {
                    List<string> names = GetProperties();
                    int length = names.Count;
                    // Asks the native library for a block of length VAR structs. Each struct is
                    // then copied out, filled in, and given its own buffer.
                    IntPtr origPtr = MatSave.sp_var_alloc(length);
                 
                    
                    _OriginalVar = new MatSave.VAR[length];
                    
                    // Each variable gets the precision that GetArrayOfStruct reads: int16 counts
                    // and stim, single values, the name as doubles, int32 cal and dif columns.
                    int[] bytes = { 8, 4, 4, 2 };
                    string[] counts = { "EMAV_CAL", "npts", "reps", "ncav", "nsrc", "nadc", "sets" };
                    int nextOffset = Marshal.SizeOf(typeof(MatSave.VAR));
                    for (int i = 0; i < length; i++)
                    {
                        // Fields that are not assigned below, such as cmpx, keep whatever
                        // sp_var_alloc put in the block.
                        _OriginalVar[i] = (MatSave.VAR)Marshal.PtrToStructure(new IntPtr(origPtr.ToInt64() + i * nextOffset), typeof(MatSave.VAR));
                        string name = names[i];
                        _OriginalVar[i].name = name;
                        // Every calNN gets the length of cal[0] as its rows value, and every difNN
                        // gets the length of dif[0]. stim is one column of samples, and the name
                        // is stored as one row of characters.
                        _OriginalVar[i].rows = name == "stim" ? stim.Length : name.StartsWith("cal") ? cal[0].Length : name.StartsWith("dif") ? dif[0].Length : 1;
                        _OriginalVar[i].cols = name == "stimfn" ? stmfn.Length : 1;
                        // dtyp is both the type code written to the file and the index into bytes.
                        // The file name is 0, cal and dif are 2, stim and the count names are 3,
                        // and the remaining floats are 1.
                        _OriginalVar[i].dtyp = (byte)(name == "stimfn" ? 0 : name.StartsWith("cal") || name.StartsWith("dif") ? 2 : name == "stim" || counts.Contains(name) ? 3 : 1);
                        _OriginalVar[i].text = (byte)(name == "stimfn" ? 1 : 0);
                        // The buffer holds rows × cols × element size bytes. For example, a
                        // 10-character name needs 1 × 10 × 8 = 80 bytes, and a 1000-sample stim
                        // needs 1000 × 2 = 2000 bytes.
                        _OriginalVar[i].data = Marshal.AllocHGlobal(_OriginalVar[i].rows * _OriginalVar[i].cols * bytes[_OriginalVar[i].dtyp]);
                    }
                    // Sets the last flag on the final descriptor, which GetProperties always makes
                    // "sets".
                    _OriginalVar[length - 1].last = 1;

                    return _OriginalVar;
                }
                else
                {
                    return _OriginalVar;
                }
            }
            set
            {
                _OriginalVar = value;
            }
        }

        /// <summary>
        /// Lists the variable names in the order used for fresh descriptors: 17 fixed names, then
        /// cal01..calNN, then dif01..difNN, then sets. With 2 cal and 2 dif columns this gives 22
        /// names.
        /// </summary>
        public List<string> GetProperties()
        {
            List<string> properties = new List<string>();
            properties.Add("EMAV_CAL");            
            properties.Add("rate");
            properties.Add("npts");
            properties.Add("reps");
            properties.Add("attn");
            properties.Add("adsn");
            properties.Add("da1sn");
            properties.Add("da2sn");
            properties.Add("mpsn");
            properties.Add("scale");
            properties.Add("stimfn");
            properties.Add("stim");
            properties.Add("ncav");
            properties.Add("nsrc");
            properties.Add("nadc");
            properties.Add("diam");
            properties.Add("temp");
            int length = cal.GetLength(0);
            for (int counter = 1; counter <= length; counter++)
            {
                // The "00" format pads the number to two digits, so 3 becomes "03". This matches
                // the two characters that PopulateCSVar and SavePRBVariable parse as the index.
                properties.Add("cal" + counter.ToString("00"));
            }
            length = dif.GetLength(0);
            for (int counter = 1; counter <= length; counter++)
            {
                properties.Add("dif" + counter.ToString("00"));
            }
            properties.Add("sets");
            return properties;
        }

        #endregion

    }

    /// <summary>
    /// This is a wrapper class to simplify reading and passing data to the external functions defined in dll.
    /// </summary>
    public static class MatSave
    {
        #region dllimports        
        #region these methods help to parse the serialized data in the members of varstruct
        /// <summary>
        /// Given a PRB file name, this method will return an intptr in a byte array to the serialized data. This data can be parsed to a varstruct using Marshal.PtrToStructure
        /// </summary>
        /// <param name="name"></param>
        /// <returns>The pointer to the serialized data in bytes.</returns>
        [DllImport("sigpro.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr sp_mat_load(byte[] name);

        /// <summary>
        /// This retrieves the number of elements in varstruct. Basically, this is the matrix size.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        [DllImport("sigpro.dll", CharSet = CharSet.Ansi)]
        public static extern int sp_mat_size(byte[] name);

        /// <summary>
        /// Allocates a native array of nvar VAR descriptors, which OriginalVar then fills.
        /// </summary>
        [DllImport("sigpro.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr sp_var_alloc(int nvar);

        [DllImport("sigpro.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr sp_var_dattyp(int dt);

        /// <summary>
        /// The VAR[] is marshaled as an array of sequential structs, including each name pointer
        /// and data pointer.
        /// </summary>
        [DllImport("sigpro.dll", CharSet = CharSet.Ansi)]
        public static extern void sp_mat_save(byte[] name,VAR[] v);
        #endregion

        #region these are specific to saving cavcal data to a PRB file

        /// <summary>
        /// This method can be used to save calibration values to a PRB file.
        /// </summary>
        /// <param name="st"></param>
        /// <param name="rs"></param>
        /// <param name="fs"></param>
        /// <param name="at"></param>
        /// <param name="mp"></param>
        /// <param name="dc"></param>
        /// <param name="tc"></param>
        /// <param name="sc"></param>
        /// <param name="adsn"></param>
        /// <param name="dasn1"></param>
        /// <param name="dasn2"></param>
        /// <param name="nr"></param>
        /// <param name="ns"></param>
        /// <param name="np"></param>
        /// <param name="nc"></param>
        /// <param name="no"></param>
        /// <param name="ni"></param>
        /// <param name="sfn"></param>
        /// <param name="cfn"></param>
        [DllImport("cavcal.dll", CharSet = CharSet.Ansi)]
        public static extern void save_cal_nosoundcard(float[] st, float[] rs, double fs, double at, double mp, double dc, double tc,
                                            double sc, double adsn, double dasn1, double dasn2, int nr, int ns, int np, int nc, int no, int ni,
                                            byte[] sfn, byte[] cfn);

        /// <summary>
        /// Used by SaveCal. The difs array carries the flattened dif columns in addition to the
        /// calibration array rs.
        /// </summary>
        [DllImport("cavcal.dll", CharSet = CharSet.Ansi)]
        public static extern void save_cal_nosoundcardwithdifference(float[] st, float[] rs, float[] difs, double fs, double at, double mp, double dc, double tc,
                    double sc, double adsn, double dasn1, double dasn2, int nr, int ns, int np, int nc, int no, int ni,
                    byte[] sfn, byte[] cfn);

        [DllImport("cavcal.dll", CharSet = CharSet.Ansi)]
        public unsafe static extern int save_cal (int id, float* st, float* rs, double fs, double at, double mp,
                    double dc, double tc, double sc, int nr, int ns, int np, int nc, int no, int ni,
                        byte* sfn, byte* cfn);
        #endregion
        #endregion

        /// <summary>
        /// This is to pass data to dll as bytearray. That's how the cplus compiler prefers strings. 
        /// The bytes end with a NUL, so native code finds the end of the string.
        /// To use the served string, use encoding.GetString
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] ConvertToByteArray(string str)
        {
            // Because the parameters are byte[], CharSet.Ansi does not recode them, so native code
            // receives the UTF-8 bytes as they are. Non-ASCII characters become multi-byte
            // sequences, and "a.prb" becomes 6 bytes.
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            return encoding.GetBytes(str + "\0");
        }

        #region methods for converting integer,double to bytearray and back to integer,double arrays

        /// <summary>
        /// BlockCopy copies the raw bytes in machine byte order. For example, three ints give 12
        /// bytes.
        /// </summary>
        private static byte[] ConvertToByteArray(int[] arrayToConvert)
        {
            byte[] bytArray = new byte[arrayToConvert.Length * 4]; // int is 4 bytes.
            System.Buffer.BlockCopy(arrayToConvert, 0, bytArray, 0, bytArray.Length);

            return bytArray;
        }

        /// <summary>
        /// Each short takes two bytes, so the result is twice the element count.
        /// </summary>
        private static byte[] ConvertToByteArray(short[] arrayToConvert)
        {
            byte[] bytArray = new byte[arrayToConvert.Length * 2];
            System.Buffer.BlockCopy(arrayToConvert, 0, bytArray, 0, bytArray.Length);

            return bytArray;
        }

        /// <summary>
        /// Each double takes eight bytes, copied exactly as they are stored in memory.
        /// </summary>
        private static byte[] ConvertToByteArray(double[] arrayToConvert)
        {
            byte[] bytArray = new byte[arrayToConvert.Length * 8];
            System.Buffer.BlockCopy(arrayToConvert, 0, bytArray, 0, bytArray.Length);

            return bytArray;
        }
        #endregion

        /// <summary>
        /// This class serializes the data in the intptr pointer to a struct of type VAR.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct VAR
        {
            /// <summary>
            /// The name is marshaled as a pointer to an ANSI string. With Pack = 1 there is no
            /// padding, so each field offset follows directly from the sizes of the fields before
            /// it.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]

            public string name;
            /// <summary>
            /// Points to the variable's native buffer of rows × cols elements. The element type
            /// follows dtyp, and code outside the native library reads and writes it directly.
            /// </summary>
            public IntPtr data;

            public int rows;
            public int cols;
            public byte dtyp;
            public byte cmpx;
            public byte text;
            /// <summary>
            /// Nonzero only on the final descriptor of an array that OriginalVar builds.
            /// </summary>
            public byte last;
        }
    }
}
