/*
 * Converts text to numbers and vectors, always with the invariant culture, and never lets a parse
 * exception escape. Each method writes its ref argument only after parsing succeeds, so on failure
 * the caller's existing value stays as it was and a message goes to the Unity console. Callers
 * therefore preset the ref variable to a fallback before calling.
 */
using System;
using System.Globalization;
using UnityEngine;

public class Parsers : MonoBehaviour
{
    /// <summary>
    /// logErrors lets callers silence the console when a failed parse is expected. Because
    /// NumberStyles.Any allows a decimal point, "12.0" gives 12, but "12.5" throws
    /// OverflowException, since its fraction digits are nonzero.
    /// </summary>
    public static void parseInt(string input, ref int result, bool logErrors = true)
    {
        try
        {
            // With the invariant culture, "." is the decimal point and "," a group separator, so
            // "1,5" reads as 15 rather than 1.5.
            result = System.Int32.Parse(input, NumberStyles.Any, CultureInfo.InvariantCulture);
        }
        catch (FormatException)
        {
            if (logErrors == true)
                Debug.Log("parseInt. " + input + ". Int FormatException parsing error");
        }
        catch (OverflowException)
        {
            if (logErrors == true)
                Debug.Log("parseInt. " + input + ". Int OverflowException parsing error");
        }
        catch (ArgumentNullException)
        {
            // ArgumentNullException is caught ahead of ArgumentException, its base class, so null
            // input gets its own message. The compiler also rejects the reverse order.
            if (logErrors == true)
                Debug.Log("parseInt. " + input + ". Int ArgumentNullException parsing error");
        }
        catch (ArgumentException)
        {
            if (logErrors == true)
                Debug.Log("parseInt. " + input + ". Int ArgumentException parsing error");
        }
        catch (System.Exception)
        {
            if (logErrors == true)
                Debug.Log("parseInt. " + input + ". Int Exception parsing error");
        }
    }


    /// <summary>
    /// Unlike parseInt, this always logs a failure. The input's length is included to help spot
    /// hidden characters such as whitespace or line endings.
    /// </summary>
    public static void parseDouble(string input, ref double result)
    {
        try
        {
            result = double.Parse(input, NumberStyles.Any, CultureInfo.InvariantCulture);
        }
        catch (FormatException f)
        {
            Debug.Log("parseDouble. Input was: " + input + " with numCharacters: " + input.Length + " --- Double FormatException parsing error.");
        }
        catch (OverflowException o)
        {
            Debug.Log("parseDouble. Input was: " + input + " with numCharacters: " + input.Length + " --- Double OverflowException parsing error.");
        }
        catch (System.Exception e)
        {
            // A null input lands here as ArgumentNullException, so the length is read with ?. and
            // the message does not throw.
            Debug.Log("parseDouble. Input was: " + input + " with numCharacters: " + input?.Length + " --- Double Exception parsing error.");
        }
    }

    /// <summary>
    /// debugString is only appended to the log messages so that a failure can be traced back to its
    /// caller.
    /// </summary>
    public static void parseFloat(string input, ref float result, string debugString)
    {
        try
        {
            result = float.Parse(input, NumberStyles.Any, CultureInfo.InvariantCulture);
        }
        catch (FormatException)
        {
            Debug.Log("parseFloat. Input was: " + input + " with numCharacters: " + input.Length + " --- Float FormatException parsing error. Debugstring: " + debugString);
        }
        catch (OverflowException)
        {
            Debug.Log("parseFloat. Input was: " + input + " with numCharacters: " + input.Length + " --- Float OverflowException parsing error. Debugstring: " + debugString);
        }
        catch (System.Exception)
        {
            Debug.Log("parseFloat. Input was: " + input + " with numCharacters: " + input?.Length + " --- Float Exception parsing error. Debugstring: " + debugString);
        }
    }

    /// <summary>
    /// The result is built only once all three components have parsed. If y fails, the vector is
    /// left whole and unchanged rather than half updated.
    /// </summary>
    public static void parseVector3d(string x, string y, string z, ref DoubleVector3 result)
    {
        try
        {
            var parsed0 = double.Parse(x, NumberStyles.Any, CultureInfo.InvariantCulture);
            var parsed1 = double.Parse(y, NumberStyles.Any, CultureInfo.InvariantCulture);
            var parsed2 = double.Parse(z, NumberStyles.Any, CultureInfo.InvariantCulture);
            result = new DoubleVector3(parsed0, parsed1, parsed2);
        }
        catch (FormatException)
        {
            Debug.Log("parseVector3d. " + x + ", " + y + ", " + z + ". Double FormatException parsing error");
        }
        catch (OverflowException)
        {
            Debug.Log("parseVector3d. " + x + ", " + y + ", " + z + ". Double OverflowException parsing error");
        }
        catch (System.Exception)
        {
            Debug.Log("parseVector3d. " + x + ", " + y + ", " + z + ". Double Exception parsing error");
        }
    }

    /// <summary>
    /// This works like parseVector3d but with float precision, producing a Unity Vector3.
    /// </summary>
    public static void parseVector3(string x, string y, string z, ref Vector3 result)
    {
        try
        {
            var parsed0 = float.Parse(x, NumberStyles.Any, CultureInfo.InvariantCulture);
            var parsed1 = float.Parse(y, NumberStyles.Any, CultureInfo.InvariantCulture);
            var parsed2 = float.Parse(z, NumberStyles.Any, CultureInfo.InvariantCulture);
            result = new Vector3(parsed0, parsed1, parsed2);
        }
        catch (FormatException)
        {
            Debug.Log("parseVector3. " + x + ", " + y + ", " + z + ". Float FormatException parsing error");
        }
        catch (OverflowException)
        {
            Debug.Log("parseVector3. " + x + ", " + y + ", " + z + ". Float OverflowException parsing error");
        }
        catch (System.Exception)
        {
            Debug.Log("parseVector3. " + x + ", " + y + ", " + z + ". Float Exception parsing error");
        }
    }

}
