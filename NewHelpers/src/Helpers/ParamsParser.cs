/*
 * Packs an integer version and string key–value pairs into one string and takes them apart again.
 * A generated string is the version, then '|', then each pair written as key=value followed by
 * ';'. For version 2 with a=1 and b=2 the result is "2|a=1;b=2;", which parses back to both pairs
 * and version 2.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NewHelpers.Helpers
{
    /// <summary>
    /// Writes and reads versioned parameters as one string: "version|key=value;key=value".
    /// Keys and values must not hold '|', ';' or '='.
    /// </summary>
    public class ParamsParser
    {
        private const char VersionSeparator = '|';
        private const char PairSeparator = ';';
        private const char ValueSeparator = '=';

        /// <summary>
        /// The parser keeps no state of its own, so this one shared instance serves every caller.
        /// </summary>
        public static readonly ParamsParser Default = new ParamsParser();

        public string GenerateParameters(int version, Dictionary<string, string> parameters)
        {
            var result = new StringBuilder();
            result.Append(version).Append(VersionSeparator);
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                result.Append(pair.Key).Append(ValueSeparator).Append(pair.Value).Append(PairSeparator);
            }
            return result.ToString();
        }

        /// <summary>
        /// The version the string was generated with, 0 when it holds none.
        /// </summary>
        public int GetParametersVersion(string parameters)
        {
            int separator = parameters.IndexOf(VersionSeparator);
            int version;
            // A version is returned only when '|' follows at least one character and that prefix
            // parses as an int: "|a=1;" and "x|a=1;" both give 0.
            return separator > 0 && int.TryParse(parameters.Substring(0, separator), out version) ? version : 0;
        }

        public Dictionary<string, string> ParseParameters(string parameters)
        {
            var result = new Dictionary<string, string>();
            // With no '|' present, IndexOf returns -1, and adding 1 makes the whole string the
            // body.
            string body = parameters.Substring(parameters.IndexOf(VersionSeparator) + 1);
            // RemoveEmptyEntries drops the empty piece after the trailing ';'.
            foreach (string pair in body.Split(new[] { PairSeparator }, StringSplitOptions.RemoveEmptyEntries))
            {
                int separator = pair.IndexOf(ValueSeparator);
                // Splits at the first '=', so "a=b=c" gives key a and value b=c; a repeated key
                // keeps its last value.
                result[pair.Substring(0, separator)] = pair.Substring(separator + 1);
            }
            return result;
        }
    }
}
