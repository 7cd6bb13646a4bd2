/*
 * Wraps System.Convert conversions from object so that any failure yields a default instead of an
 * exception: an empty string, zero, or the null character. Each async variant runs the matching
 * synchronous method on the thread pool and awaits it, so results and fallbacks are identical.
 */
using System;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system
{
    public class Convert : BaseClass
    {
        public Convert()
        {
            try
            {
                //Executed when an instance is created
            }
            catch (Exception)
            {
            }
            finally
            {
                //Always gets executed
            }
        }

        public static string ToString(object Value)
        {
            try
            {
                // A null Value gives an empty string here; any other object is converted through
                // its own string form.
                return System.Convert.ToString(Value);
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally { }
        }

        public async static Task<string> ToStringAsync(object Value)
        {
            return await Task.Run(() =>
            {
                return ToString(Value);
            });
        }

        public static Int32 ToInt32(object Value)
        {
            try
            {
                // Null converts to 0, and doubles round to the nearest even integer, so 2.5 gives
                // 2. Text like "12.5" throws FormatException and falls back to 0.
                return System.Convert.ToInt32(Value);
            }
            catch (Exception)
            {
                return 0;
            }
            finally { }
        }

        public async static Task<Int32> ToInt32Async(object Value)
        {
            return await Task.Run(() =>
            {
                return ToInt32(Value);
            });
        }

        public static Int64 ToInt64(object Value)
        {
            try
            {
                // Values outside the Int64 range throw OverflowException, which the catch turns
                // into 0, so a failure looks the same as a real zero.
                return System.Convert.ToInt64(Value);
            }
            catch (Exception)
            {
                return 0;
            }
            finally { }
        }

        public async static Task<Int64> ToInt64Async(object Value)
        {
            return await Task.Run(() =>
            {
                return ToInt64(Value);
            });
        }

        public static Double ToDouble(object Value)
        {
            try
            {
                // String input is parsed with the current culture, so "3.5" may fail or give a
                // different value where the decimal separator is a comma; failures return 0.
                return System.Convert.ToDouble(Value);
            }
            catch (Exception)
            {
                return 0;
            }
            finally { }
        }

        public async static Task<Double> ToDoubleAsync(object Value)
        {
            return await Task.Run(() =>
            {
                return ToDouble(Value);
            });
        }

        public static Decimal ToDecimal(object Value)
        {
            try
            {
                return System.Convert.ToDecimal(Value);
            }
            catch (Exception)
            {
                return 0;
            }
            finally { }
        }

        public async static Task<Decimal> ToDecimalAsync(object Value)
        {
            return await Task.Run(() =>
            {
                return ToDecimal(Value);
            });
        }

        public static Byte ToByte(object Value)
        {
            try
            {
                // Anything outside 0 to 255, such as 300, overflows and returns 0.
                return System.Convert.ToByte(Value);
            }
            catch (Exception)
            {
                return 0;
            }
            finally { }
        }

        public async static Task<Byte> ToByteAsync(object Value)
        {
            return await Task.Run(() =>
            {
                return ToByte(Value);
            });
        }

        public static Char ToChar(object Value)
        {
            try
            {
                // Strings must be exactly one character long; "ab" throws FormatException and
                // yields the null character.
                return System.Convert.ToChar(Value);
            }
            catch (Exception)
            {
                return (char)0;
            }
            finally { }
        }

        public async static Task<Char> ToCharAsync(object Value)
        {
            return await Task.Run(() =>
            {
                return ToChar(Value);
            });
        }

    }
}
