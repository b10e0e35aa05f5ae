/*
 * Formats numbers, durations and currency amounts as display strings, and turns serializable
 * objects into Base64 text and back. ObjectToStr and StrToObject are a pair: the first serializes
 * with BinaryFormatter and Base64-encodes the buffer, and the second reverses that. The other
 * methods stand alone and use the current culture for grouping, except the dollar case, which
 * fixes a Korean culture.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;


/// <summary>
/// 문자열 보조
/// </summary>
public static class TextSupport
{
    /// XOR
    public static string EncryptXOR(string origin, string encryptKey)
    {
        // Each text byte is XORed with a key byte, and the key repeats. With a 3-byte key, text
        // byte 3 uses key byte 0 again.
        byte[] originByte = Encoding.UTF8.GetBytes(origin);
        byte[] encryptKeyByte = Encoding.UTF8.GetBytes(encryptKey);
        int encryptKeyLen = encryptKeyByte.Length;

        int index = 0;
        for (int i = 0; i < originByte.Length; i++)
        {
            // Resets the key position before it runs past the key, so keys shorter than the text
            // repeat.
            if (index >= encryptKeyLen) index = 0;
            originByte[i] = (byte)(originByte[i] ^ encryptKeyByte[index++]);
        }

        string result = System.Convert.ToBase64String(originByte);
        // Only '+' is replaced, so '/' and '=' padding stay in the result.
        result = result.Replace('+', '-');  // URL Safe 문자열 변환
        return result;
    }

    /// <summary>
    /// 클래스 객체를 문자열로 변환(데이터 저장)
    /// </summary>
    public static string ObjectToStr<T>(T _saveMe)
    {
        // Binary Formatter를 이용해서, 저장될 클래스를 바이트 단위로 직렬화를 해서 메모리 스트림에다 저장
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        // BinaryFormatter throws a SerializationException for types not marked serializable.
        bf.Serialize(ms, _saveMe);

        // 메모리 스트림의 버퍼를 Base64 문자열로 리턴
        return System.Convert.ToBase64String(ms.GetBuffer());
    }

    /// <summary>
    /// 문자열을 클래스 객체로 변환해줌(데이터 로드)
    /// </summary>
    public static T StrToObject<T>(string _data) where T : class
    {
        if (!string.IsNullOrEmpty(_data))
        {
            BinaryFormatter bf = new BinaryFormatter();
            try
            {
                // Invalid Base64 throws a FormatException here, and the catch below rethrows it as
                // a plain Exception that keeps only the message.
                MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(_data));

                // The 'as' cast returns null when the stored object is not a T, so callers get
                // null rather than an exception.
                return bf.Deserialize(ms) as T;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        else
        {
            // Null or empty input throws here; it never yields a null result.
            throw new Exception("_data is null or empty");
        }
    }

    /// <summary>
    /// Int 값을 문자염 형식으로 변환
    /// </summary>
    public static string IntToAmount(int number)
    {
        // The "#,###" pattern renders zero as an empty string, so zero returns "0" early.
        if (number == 0) return number.ToString();
        return string.Format("{0:#,###}", number);
    }

    /// <summary>
    /// Int 값을 문자염 형식으로 변환
    /// </summary>
    public static string IntToAmountWithX(int number)
    {
        if (number == 0) return number.ToString();
        // For example, 1500 gives "x1,500" under a culture that groups digits with commas.
        return string.Format("x{0:#,###}", number);
    }

    /// <summary>
    /// Float 값을 문자염 형식으로 변환
    /// </summary>
    public static string FloatToAmount(float number)
    {
        // "N" keeps two decimals by default, so 1234.5 gives "1,234.50".
        return string.Format("{0:N}", number);
    }

    /// <summary>
    /// 문자열 변환
    /// </summary>
    public static string StringToAmount(ECostType type, int number)
    {
        string strResult = string.Empty;

        // Any type not listed falls through and returns an empty string.
        switch (type)
        {
            case ECostType.GOLD:
                strResult = string.Format(TextManager.Instance.GetUIString("text_gold_count"), IntToAmount(number));
                break;
            case ECostType.DIA:
                strResult = string.Format(TextManager.Instance.GetUIString("text_dia_count"), IntToAmount(number));
                break;
            case ECostType.DALLAR:
                // The culture is fixed, so the currency output does not depend on the device's
                // culture.
                NumberFormatInfo CurrencyInfo = new CultureInfo("ko-KR", false).NumberFormat;
                strResult = number.ToString("c", CurrencyInfo);
                break;
        }

        return strResult;
    }

    /// <summary>
    /// 남은 시간 설정
    /// </summary>
    public static string RemainTime(int remainTime)
    {
        // Example: 3725 gives hour 1, minutes 2 and seconds 5, which formats as "1h 2m 5s".
        int hour = remainTime / 3600;
        int minutes = remainTime % 3600 / 60;
        int seconds = remainTime % 3600 % 60;
        string strHMS = string.Empty;

        // 1시간 이상
        if (hour > 0)
        {
            // The "#0" pattern makes a zero minute or second print as "0" rather than empty.
            strHMS = string.Format("{0:##}h {1:#0}m {2:#0}s", hour,
            (minutes == 0 ? 0 : minutes),
            (seconds == 0 ? 0 : seconds));
        }
        // 1분 이상
        else if (minutes > 0)
        {
            strHMS = string.Format("{0:##}m {1:#0}s", minutes,
            (seconds == 0 ? 0 : seconds));
        }
        // 1초 이상
        else
        {
            strHMS = string.Format("{0:#0}s", seconds);
        }

        return strHMS;
    }

    /// <summary>
    /// 남은 시간 표시 (콜론) 
    /// </summary>
    public static string RemainTimeWithColon(int time)
    {
        // Larger units appear only when nonzero. For example, 3725 gives "01:02:05" and 90061
        // gives "01:01:01:01".
        TimeSpan ts = System.TimeSpan.FromSeconds(time);
        string result = string.Empty;
        if (ts.Days > 0)
        {
            result = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
        }
        else if (ts.Hours > 0)
        {
            result = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
        }
        else if (ts.Minutes > 0)
        {
            result = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
        }
        else
        {
            result = string.Format("{0:D2}", ts.Seconds);
        }

        return result;
    }

    /// <summary>
    /// 남은 시간 표시 (날짜) 
    /// </summary>
    public static string RemainTimeWithDate(int time)
    {
        // Each nonzero unit is appended on its own, so 3605 gives "1h 5s", 3600 gives "1h " with a
        // trailing space, and 0 gives an empty string.
        TimeSpan ts = System.TimeSpan.FromSeconds(time);
        string result = string.Empty;
        if (ts.Days > 0)
        {
            result += string.Format("{0:D1}d ", ts.Days);
        }

        if (ts.Hours > 0)
        {
            result += string.Format("{0:D1}h ", ts.Hours);
        }

        if (ts.Minutes > 0)
        {
            result += string.Format("{0:D1}m ", ts.Minutes);
        }

        if (ts.Seconds > 0)
        {
            result += string.Format("{0:D1}s", ts.Seconds);
        }

        return result;
    }

    /// <summary>
    /// "n0" groups digits with no decimals, but formats zero as "0" anyway, so the early return
    /// only skips formatting.
    /// </summary>
    public static string ToCommaString(this int number)
    {
        if (number == 0)
            return number.ToString();

        return string.Format("{0:n0}", number);
    }

    /// <summary>
    /// The ulong overload covers values beyond int range, such as 5000000000, which gives
    /// "5,000,000,000".
    /// </summary>
    public static string ToCommaString(this ulong number)
    {
        if (number == 0)
            return number.ToString();

        return string.Format("{0:n0}", number);
    }
}
