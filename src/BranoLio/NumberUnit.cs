/*
 * Turns numbers and durations into short display text. Large values are shortened by powers of
 * 1000 with a 100-entry suffix table, which InitSuffixes must fill before Minify, GetUnit or the
 * format methods run. Round or Floor first cut a value to three significant digits. A separate
 * list of unit names is read from a CSV table the first time GetNumberUnit needs it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
namespace BranoLio
{
    [Serializable]
    public class NumberUnitModel
    {
        public int ID;
        public string Name;
    }

    
    public static class NumberUnit {
        private static string[] suffixes;
        public static string[] Suffixes { get { return suffixes; } }
        public static List<NumberUnitModel> unitList;
        /// <summary>
        /// unit is a row position in the CSV rather than the id column; an index past the end
        /// returns "" and a negative one throws.
        /// </summary>
        public static string GetNumberUnit(int unit)
        {
            if (unitList == null)
            {
                InitNumberUnitModels();
            }
            if (unit <= unitList.Count - 1)
            {
                return unitList[unit].Name;
            }
            else
            {
                return "";
            }
        }
        public static void InitNumberUnitModels()
        {
            unitList = new List<NumberUnitModel>();
            CSVLoader loader = new CSVLoader();
            // Only the id and abbr columns are read, and rows keep file order.
            CSVTable table = loader.LoadCSV("CSVTable/Units");
            foreach (var record in table.Records)
            {
                NumberUnitModel unitModel = new NumberUnitModel();
                foreach (var header in table.Headers)
                {
                    if (String.Equals(header, "id"))
                    {
                        unitModel.ID = Convert.ToInt32(record.GetField(header));
                    }
                    else if (String.Equals(header, "abbr"))
                    {

                        unitModel.Name = record.GetField(header);
                    }
                }
                unitList.Add(unitModel);
            }
        }

        public static void InitSuffixes()
        {
            // Slots 0-3 hold K, M, B and T; slots 4-81 hold aa to cz, and slots 82-99 hold da to
            // dr.
            suffixes = new string[100];
            suffixes[0] = "K";
            suffixes[1] = "M";
            suffixes[2] = "B";
            suffixes[3] = "T";
            for (int i = 0; i < "abcdefghijklmnopqrstuvwxyz".Length; i++)
            {
                suffixes[i + 3 + 1] = "a" + "abcdefghijklmnopqrstuvwxyz"[i];
                suffixes[i + 3 + 1 + 26] = "b" + "abcdefghijklmnopqrstuvwxyz"[i];
                suffixes[i + 3 + 1 + 52] = "c" + "abcdefghijklmnopqrstuvwxyz"[i];
            }

            for (int i = 0; i < "abcdefghijklmnopqr".Length; i++)
            {
                suffixes[i + 3 + 1 + 78] = "d" + "abcdefghijklmnopqr"[i];
            }
        }

        private static string Minify(double num)
        {
            // Tries from 10^300 down to 10^3 and uses suffix i-1 for 10^(3i): 1500 gives "1.5K"
            // and 2500000 gives "2.5M". Values below 1000 are written as plain numbers.
            for (int i = 100; i > 0; i--)
            {
                if (num >= Math.Pow(10, 3 * i))
                {
                    return (num / Math.Pow(10, 3 * i)).ToString("0.##", CultureInfo.InvariantCulture) + suffixes[i - 1];
                }
            }

            return num.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Same search as Minify, but it rewrites num to the scaled value and returns only the
        /// suffix: 2500000 becomes 2.5 with "M". Below 1000, num is unchanged and "" is returned.
        /// </summary>
        public static string GetUnit(ref double num)
        {
            for (int i = 100; i > 0; i--)
            {
                if (num >= Math.Pow(10, 3 * i))
                {
                    num = float.Parse(((num / Math.Pow(10, 3 * i)).ToString("0.##", CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
                    return suffixes[i - 1];
                }
            }
            return "";
        }

        public static String MinifyFormat(this double num)
        {
            // Rounding first lets 999600 become 1000000 and print as "1M" rather than "999.6K".
            return Minify(Round(num, 3));
        }

        public static double Round(double d, int digits)
        {
            if (d <= 0) return d;
            // k is the power of ten just above d: for 123456, k is 1000000 and 0.123456 rounds to
            // 0.123, which gives 123000. Zero and negatives pass through unchanged.
            var k = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
            return k * Math.Round(d / k, digits);
        }

        public static String FloorMinifyFormat(this double num)
        {
            // Rounds to a whole number, then truncates to three significant digits, so 123987
            // shows as "123K".
            num = Math.Round(num, MidpointRounding.AwayFromZero);
            return Minify(Floor(num));
        }

        public static double Floor(double d)
        {
            if (d <= 0) return d;
            // For 123456, k is 1000 and the result is 123000.
            double k = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) - 2);
            return k * Math.Floor(d / k);
        }

        public static String TimeFormat(this int time)
        {
            int baseDay = 86400;
            // Shows at most two units, starting from the largest non-zero one: 90061 gives "1d
            // 1h", 3725 gives "1h 2m" and 65 gives "1m 5s". Zero units are left out, and 0 gives
            // "".
            int day = time / baseDay;
            int hour = time % baseDay / 3600;
            int minute = (time % baseDay % 3600) / 60;
            //剩余秒
            int sec = time - (hour * 3600) - minute * 60 - day * baseDay;
            string formatTime = "";
            if (day > 0)
            {
                formatTime = day + "d" + (hour > 0 ? " " + hour + "h" : "");
            }
            else if (hour > 0)
            {
                formatTime = hour + "h" + (minute > 0 ? (" " + minute) + "m" : "");
            }
            else
            {
                formatTime = (minute > 0 ? minute + "m" : "") + (sec > 0 ? (" " + sec) + "s" : "");
            }
            return formatTime;
        }
        //store商店钻石展示文本转换
        public static string StoreDiamondTextFormat(int num)
        {
            // Zero is returned directly because its formatted "00" would be trimmed away. With a
            // comma as the group separator, 1234567 becomes "1 234 567", and 5 becomes "05" before
            // it is trimmed to "5".
            if (num == 0)
            {
                return num.ToString();
            }
            else
            {
                return string.Format("{0:0,00}", num).Replace(',',' ').TrimStart('0');
            }
        }

        /// <summary>
        /// Same split as the int version; showSec adds seconds only when hours lead, so 3725 gives
        /// "1h 2m 5s".
        /// </summary>
        public static String TimeFormat(this long time,bool showSec = false)
        {
            int baseDay = 86400;
            long day = time / baseDay;
            long hour = time % baseDay / 3600;
            long minute = (time % baseDay % 3600) / 60;
            //剩余秒
            long sec = time - (hour * 3600) - minute * 60 - day * baseDay;
            string formatTime = "";
            if (day > 0)
            {
                formatTime = day + "d" + (hour > 0 ? " " + hour + "h" : "");
            }
            else if (hour > 0)
            {
                formatTime = hour + "h" + (minute > 0 ? (" " + minute) + "m" : "");
                formatTime = showSec ? formatTime + (sec > 0 ? (" " + sec) + "s" : "") : formatTime;
                
            }
            else
            {
                formatTime = (minute > 0 ? minute + "m" : "") + (sec > 0 ? (" " + sec) + "s" : "");
            }
            return formatTime;
        }
        public static String PercentageFormat(this double percentage)
        {
            // Rounds halves away from zero to two decimals: 0.1234 gives "12.34%".
            return Math.Round(percentage * 100, 2, MidpointRounding.AwayFromZero) + "%";
        }
        public static String PercentageFormatInt(this double percentage)
        {
            // Math.Round without a mode rounds halves to even, so 0.125 gives "12%".
            return Math.Round(percentage * 100) + "%";
        }

        public static string FormatRedeem(float money,  float redeemMoney)    
        {
            return "$"+money.ToString("F2") + "/$" + redeemMoney.ToString("F2");
        }


        public static string KeepDecimalPoint(this float value,int point)
        {
            // Truncates instead of rounding: 1.239 with point 2 gives "1.23".
            float mul = Mathf.Pow(10, point);
            return (((int)(value * mul)) / mul).ToString("F" + point);
        }

    }
}
