/*
 * Native entry points in CalcHelper.dll, called through P/Invoke with default marshalling. Doubles
 * pass by value, and arrays pass as pointers with their lengths given separately. Each entry point
 * name is taken from the method name exactly as written, so every export, including those whose
 * names contain non-ASCII letters, must match it character for character. If the library cannot be
 * found, the first call throws DllNotFoundException.
 */
using System.Runtime.InteropServices;

namespace FireDistance
{
    public static class CalcHelperDLL
    {
        const string CalcHelper_dll = "CalcHelper.dll";

        [DllImport(CalcHelper_dll)]
        public static extern double CalcQ(double substance_H,
                                            double loading_m,
                                            double _Hparam,
                                            double height);

        [DllImport(CalcHelper_dll)]
        public static extern double Calc_gsum(double Square,
                                            double _Qsum,
                                            double _Hparam);

        //double Qsum, double Hcap, double g
        [DllImport(CalcHelper_dll)]
        public static extern bool Q_above_064gH_rcV1(double _Qsum,
                                                    double _Hparam,
                                                    double _gsum);
        [DllImport(CalcHelper_dll)]
        public static extern bool Q_above_064gH_rcV2(double _Qsum,
                                                    double _Hparam,
                                                    double _gsum);

        [DllImport(CalcHelper_dll)]
        public static extern double Room_v(double A_hour,
                                            double Length);

        [DllImport(CalcHelper_dll)]
        public static extern double Room_Ro(double T);

        [DllImport(CalcHelper_dll)]
        public static extern double Room_Vsv(double Length,
                                            double Width,
                                            double Height);

        //using x1<=x_new<=x2 and y1<=y_new<=y2, x must be >=x1 and <x2, x and x_new are given in meter
        //y is temperature in Kelvin
        [DllImport(CalcHelper_dll)]
        public static extern double interpolateArray(double[] X, int X_Length,
                                                    double[] Y, int Y_Length, double x);

        [DllImport(CalcHelper_dll)]
        public static extern double interpolate(double x, double x1, double x2, double y1, double y2);

        [DllImport(CalcHelper_dll)]
        public static extern double Calc_Kp(double Disp);

        /// <summary>
        /// The entry point name contains a non-Latin letter and must match the export exactly.
        /// </summary>
        [DllImport(CalcHelper_dll)]
        public static extern double Calc_mА22(double mroom,
                                            double alpha,
                                            double beta);

        [DllImport(CalcHelper_dll)]
        public static extern double Calc_mА23(double Gp,
                                            double Fp,
                                            double Tdusting,
                                            double alpha);
    }
}
