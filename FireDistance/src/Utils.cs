using FireDistance.Controls;
using System;
using System.Security.AccessControl;
using System.Security.Principal;

namespace FireDistance
{
    /// <summary>
    /// Shared numeric and file system helpers.
    /// </summary>
    public class Utils
    {
        //using x1<=x_new<=x2 and y1<=y_new<=y2, x must be >=x1 and <x2, x and x_new are given in meter
        //y is temperature in Kelvin
        public static double interpolate(double x, double x1, double x2, double y1, double y2)
        {
            return CalcHelperDLL.interpolate(x, x1, x2, y1, y2);
        }

        /// <summary>
        /// The array lengths are passed to the native call separately, so X and Y must be the
        /// arrays actually read.
        /// </summary>
        public static double interpolate(double[] X, double[] Y, double x)
        {
            return CalcHelperDLL.interpolateArray(X, X.Length, Y, Y.Length, x);
        }

        #region Метод дихотомии

        /// <summary>
        /// Looks for X where func(X, args) equals needResult within epsilon. It first steps out
        /// from X by dx until the residual changes sign, then bisects. X is updated in place, and
        /// it returns false if no bracket or no convergence is found.
        /// </summary>
        public static bool Dichotomy(Func<double, double[], double> func, double needResult, double epsilon, ref double X, double dx, params double[] args)
        {
            //его значение в функции
            double fx = func(X, args) - needResult;
            // Counts steps, first for the bracket search and then, after a reset, for the
            // bisection.
            int count = 0;
            //если невязка меньше разности невязов, то останавливаемся
            if (Math.Abs(fx) > epsilon)
            {
                //левая граница
                double x1 = X;
                //значение левой границы в функции
                double fx1 = fx;
                //правая граница
                double x2 = X + dx;
                //значение правой границы в функции
                double fx2 = func(x2, args) - needResult;

                //если на границах значения одинаковы (схлопнулись),
                //то можно сразу выдать ноль и отметить как знак того, что
                //значения на текущий шаг не нашлось
                //ведь это уже должно быть найдено при предыдущем шаге цикла, если шаг есть
                if (fx1 == fx2)
                    return false;

                // Gives the direction in which the residual grows, so that stepping moves x2
                // toward a zero.
                int coef = fx1 < fx2 ? 1 : -1;

                //в функции может и не быть перехода, нужна дополнительная "пробежка"
                while (Math.Sign(fx1) == Math.Sign(fx2))
                {
                    // A positive residual steps against the growth direction and a negative one
                    // steps with it. For example, with coef 1, fx2 = 3 and dx = 0.5, x2 moves back
                    // by 0.5.
                    x2 += fx2 > 0 ? -dx * coef : dx * coef;
                    fx2 = func(x2, args) - needResult;

                    count++;

                    // After 10 steps the step size doubles each time to widen the search, and
                    // after 20 steps it gives up.
                    if (count > 10)
                        dx *= 2;

                    if (count > 20)
                        return false;
                }

                count = 0;
                do
                {
                    X = (x1 + x2) / 2;
                    fx = func(X, args) - needResult;

                    // If the midpoint residual equals a bound's residual exactly, the interval is
                    // shrunk from that side so that the loop still makes progress.
                    if (fx == fx1)
                        x1 = X;
                    else if (fx == fx2)
                        x2 = X;
                    else
                    {
                        if (Math.Sign(fx1) == Math.Sign(fx))
                        {
                            x1 = X;
                            fx1 = fx;
                        }
                        else
                        {
                            x2 = X;
                            fx2 = fx;
                        }
                    }

                    count++;
                    // Bisection stops after 50 halvings, even if epsilon has not been met.
                    if (count > 50)
                        return false;

                } while (Math.Abs(fx) > epsilon);
            }

            // Also returns true when the starting X already met epsilon; in that case func is
            // called only once.
            return true;
        }
        #endregion

        #region HasFolderWritePermission

        /// <summary>
        /// Returns true only if the folder exists and one of the current user's claims matches an
        /// ACL rule that grants write and is not a deny rule. Any exception gives false.
        /// </summary>
        public static bool HasFolderWritePermission(string destDir)
        {
            try
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(destDir);
                if (!di.Exists) return false;

                DirectorySecurity dirAcl = di.GetAccessControl(AccessControlSections.Access);
                AuthorizationRuleCollection rules = dirAcl.GetAccessRules(true, true, typeof(SecurityIdentifier));

                // Get the security identifiers for the current user. 
                WindowsIdentity wi = WindowsIdentity.GetCurrent();
                foreach (System.Security.Claims.Claim claim in wi.UserClaims)
                {
                    foreach (FileSystemAccessRule rule in rules)
                    {
                        if (claim.Value == rule.IdentityReference.Value)
                        {
                            // Ignore deny write access to local admin group 
                            if (rule.IdentityReference.Value == "S-1-5-32-544")
                            { continue; }    // Do the bitwise comparison: 
                                             // See if we have the write flag enabled AND that it's allowed access 

                            if ((((int)rule.FileSystemRights & (int)FileSystemRights.WriteData) > 0) && (rule.AccessControlType != AccessControlType.Deny)) return true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }
        #endregion HasFolderWritePermission
    }
}
