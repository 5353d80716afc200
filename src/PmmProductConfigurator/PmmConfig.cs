using PMM1003Config;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net;
using System.IO.Ports;
using System.Globalization;

namespace PmmProductConfigurator
{
    /// <summary>
    /// Helper for talking to the module and for packing its settings; multi-byte values are built
    /// with the first byte as the lowest-order byte.
    /// </summary>
    public class PmmConfig
    {
        /// <summary>
        /// Guards each write/read pair so that two callers cannot interleave commands on the same
        /// port.
        /// </summary>
        private readonly object serialPortLock = new object();


        /// <summary>
        /// Sends a command via Ethernet to the specified IP address.
        /// </summary>
        /// <param name="command">The command to be sent.</param>
        /// <param name="ipAddress">The IP address of the device.</param>
        /// <returns>The response from the device.</returns>
        public string SendCommandEthernet(string command, string ipAddress = "192.168.1.110")
        {
            string mWithoutSpaces = string.Empty;
            try
            {
                WebClient client = new WebClient();
                // The command is appended to the query string as given, without any escaping.
                string response = client.DownloadString("http://" + ipAddress + "/api?message=" + command);
                // Removes markup tags and all whitespace, so the caller gets the bare
                // comma-separated reply.
                mWithoutSpaces = Regex.Replace(response, @"<[^>]*>|[\r\n\s]+", "");
            }
            catch (Exception)
            {
                // Any network or HTTP failure gives an empty string, so an empty result cannot be
                // told apart from an empty reply.
                return string.Empty;
            }

            return mWithoutSpaces;
        }


        /// <summary>
        /// Sends a command via Serial port and returns the response.
        /// </summary>
        /// <param name="command">The command to send.</param>
        /// <param name="serialPort">The serial port to use.</param>
        /// <returns>The response received from the serial port.</returns>
        public string SendCommandSerial(string command, SerialPort serialPort)
        {
            string mWithoutSpaces = string.Empty;
            bool openedHere = false;
            try
            {
                // The lock belongs to this instance, so another PmmConfig using the same
                // SerialPort is not held back by it.
                lock (serialPortLock)
                {
                    // A port that was closed is opened just for this exchange and closed again
                    // afterwards; a port that was already open is left open.
                    if (serialPort.IsOpen == false)
                    {
                        serialPort.Open();
                        openedHere = true;
                        serialPort.Write(command);
                        // ReadLine blocks until the port's NewLine arrives or its ReadTimeout runs
                        // out; a timeout ends in the catch below and gives an empty string.
                        string response = serialPort.ReadLine();
                        mWithoutSpaces = Regex.Replace(response, @"<[^>]*>|[\r\n\s]+", "");
                        serialPort.Close();
                    }
                    else
                    {
                        serialPort.Write(command);
                        string response = serialPort.ReadLine();
                        mWithoutSpaces = Regex.Replace(response, @"<[^>]*>|[\r\n\s]+", "");
                    }
                }
            }
            catch (Exception)
            {
                // A port opened here is closed on failure too.
                if (openedHere)
                {
                    serialPort.Close();
                }
                return string.Empty;
            }

            return mWithoutSpaces;
        }






        /// <summary>
        /// Converts a decimal value to a binary string.
        /// </summary>
        /// <param name="value">The decimal value to convert.</param>
        /// <returns>The binary string representation of the input decimal value.</returns>
        public string ConvertDecimalToBool(int value)
        {
            // Convert the value to a 16-digit binary string. Values above 65535 give more than 16
            // characters, and negative values give 32 characters of two's complement.
            return Convert.ToString(value, 2).PadLeft(16, '0');
        }



        /// <summary>
        /// Converts a string value to a boolean value.
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>The boolean value.</returns>
        public bool ConvertStringToBool(string value)
        {
            // Convert the string value to a boolean value
            return value == "1";
        }


        /// <summary>
        /// Converts the four bytes of an IP address to its decimal representation.
        /// </summary>
        /// <param name="b1">The first byte of the IP address.</param>
        /// <param name="b2">The second byte of the IP address.</param>
        /// <param name="b3">The third byte of the IP address.</param>
        /// <param name="b4">The fourth byte of the IP address.</param>
        /// <returns>The decimal value of the IP address.</returns>
        public string ConvertIPToDecimal(int b1, int b2, int b3, int b4)
        {
            // Convert the byte values to binary strings and concatenate them in reverse order
            string binaryIPAddress = Convert.ToString(b4, 2).PadLeft(8, '0') +
                                     Convert.ToString(b3, 2).PadLeft(8, '0') +
                                     Convert.ToString(b2, 2).PadLeft(8, '0') +
                                     Convert.ToString(b1, 2).PadLeft(8, '0');

            // Convert the binary string to decimal
            return Convert.ToInt64(binaryIPAddress, 2).ToString();
        }


        /// <summary>
        /// Converts a MAC address represented by four bytes to its decimal representation.
        /// </summary>
        /// <param name="byte1">The first byte of the MAC address.</param>
        /// <param name="byte2">The second byte of the MAC address.</param>
        /// <param name="byte3">The third byte of the MAC address.</param>
        /// <param name="byte4">The fourth byte of the MAC address.</param>
        /// <returns>The decimal representation of the MAC address.</returns>
        public string ConvertMacToDecimal(byte byte1, byte byte2, byte byte3, byte byte4)
        {
            // Step 1: Combine the four bytes into a single byte array
            byte[] macBytes = new byte[4];
            macBytes[0] = byte1;
            macBytes[1] = byte2;
            macBytes[2] = byte3;
            macBytes[3] = byte4;

            // Step 2: Convert the byte array to a binary string
            string binaryRepresentation = "";
            for (int i = 3; i >= 0; i--) // Reversed order
            {
                binaryRepresentation += Convert.ToString(macBytes[i], 2).PadLeft(8, '0');
            }

            // Step 3: Convert the binary string back to a decimal number
            return Convert.ToInt64(binaryRepresentation, 2).ToString();

        }

        /// <summary>
        /// Converts two decimal integers to a decimal representation.
        /// </summary>
        /// <param name="num1">The first integer.</param>
        /// <param name="num2">The second integer.</param>
        /// <returns>The decimal representation of the two integers.</returns>
        public int ConvertTwoInt8ToDecimal(int num1, int num2)
        {
            // Convert each integer to 8 bits
            string binaryNum1 = Convert.ToString(num1, 2).PadLeft(8, '0');
            string binaryNum2 = Convert.ToString(num2, 2).PadLeft(8, '0');

            // Concatenate the 8-bit binary representations
            string concatenatedBinary = binaryNum2 + binaryNum1;

            // Convert the concatenated binary representation to decimal
            return Convert.ToInt32(concatenatedBinary, 2);
        }


        /// <summary>
        /// Converts a boolean value ("True", "False", "1", "0") to "1" or "0" in string format.
        /// </summary>
        /// <param name="val">The boolean value to convert.</param>
        /// <returns>The converted value as "1" or "0" in string format.</returns>
        /// <remarks>
        /// This function takes a boolean value as a string and converts it to "1" for true and "0" for false.
        /// If the input is not a valid boolean value, it returns "0".
        /// </remarks>
        public string ConvertBoolToString(string val)
        {
            // Convert to 0 or 1 if true = 1 false = 0
            string Output = "0";
            // Any input that is not listed here, including null, falls through with the default
            // "0".
            if (val == "False" || val == "false" || val == "0")
            {
                Output = "0";
            }
            else if (val == "True" || val == "true" || val == "1")
            {
                Output = "1";
            }

            return Output;
        }


        /// <summary>
        /// Reverses ConvertIPToDecimal: the lowest byte goes to index 0, so "1677830336" gives
        /// [192,168,1,100].
        /// </summary>
        public int[] ConvertDecimalToIP(string decimalValue)
        {
            // Convert the decimal value to binary
            long integerValue = Convert.ToInt64(decimalValue);
            // Convert the integer value to a binary string
            string binaryString = Convert.ToString(integerValue, 2).PadLeft(32, '0');

            // Split the binary string into four 8-bit integers
            int[] decimalResult = new int[4];
            // The value must fit in 32 bits; above that PadLeft has no effect and these offsets
            // read the wrong bits.
            decimalResult[0] = Convert.ToInt32(binaryString.Substring(24, 8), 2);
            decimalResult[1] = Convert.ToInt32(binaryString.Substring(16, 8), 2);
            decimalResult[2] = Convert.ToInt32(binaryString.Substring(8, 8), 2);
            decimalResult[3] = Convert.ToInt32(binaryString.Substring(0, 8), 2);

            return decimalResult;
        }


        /// <summary>
        /// Reverses ConvertMacToDecimal, returning the lowest-order byte as byte1.
        /// </summary>
        public (byte byte1, byte byte2, byte byte3, byte byte4) ConvertDecimalToMac(string decimalValue)
        {
            // Convert the decimal value to binary
            long integerValue = Convert.ToInt64(decimalValue);

            // Convert the integer value to a binary string
            string binaryString = Convert.ToString(integerValue, 2).PadLeft(32, '0');

            // Split the binary string into four 8-bit integers
            byte[] integers = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                // Convert.ToByte cannot fail on eight binary digits; values above 32 bits give the
                // wrong bytes instead.
                integers[i] = Convert.ToByte(binaryString.Substring(i * 8, 8), 2);
            }

            // Return the result as a named tuple
            return (integers[3], integers[2], integers[1], integers[0]);
        }

        /// <summary>
        /// Reverses ConvertTwoInt8ToDecimal: splits into two 8-bit fields, the low byte at index 0,
        /// so 0x0180 gives [128,1].
        /// </summary>
        public int[] ConvertDecimalToTwoInt8(int decimalValue)
        {
            // Convert the decimal value to binary
            string binaryString = Convert.ToString(decimalValue, 2).PadLeft(16, '0');

            // Split the binary string into two 8-bit integers
            int[] result = new int[2];
            // result[0] is the low eight bits and result[1] the next eight; bits above 16 give a
            // longer string and shift both fields.
            result[0] = Convert.ToInt32(binaryString.Substring(8, 8), 2);
            result[1] = Convert.ToInt32(binaryString.Substring(0, 8), 2);

            return result;
        }



        /// <summary>
        /// result1 is the lowest-order byte; 16779265 gives (1,8,0,1).
        /// </summary>
        public (int result1, int result2, int result3, int result4) ConvertDecimalToFourInt8(int result)
        {
            try
            {
                // Convert the result to a 32-bit binary string
                string resultBinary = Convert.ToString(result, 2).PadLeft(32, '0');

                // Convert the binary string to four integers
                string binaryStr1 = resultBinary.Substring(24, 8);
                int result1 = Convert.ToInt32(binaryStr1, 2);

                string binaryStr2 = resultBinary.Substring(16, 8);
                int result2 = Convert.ToInt32(binaryStr2, 2);

                string binaryStr3 = resultBinary.Substring(8, 8);
                int result3 = Convert.ToInt32(binaryStr3, 2);

                string binaryStr4 = resultBinary.Substring(0, 8);
                int result4 = Convert.ToInt32(binaryStr4, 2);

                return (result1, result2, result3, result4);
            }
            catch (Exception)
            {
                // Negative input still parses, because Convert.ToString gives 32 two's-complement
                // digits, so this catch is not reached by sign alone.
                return (0, 0, 0, 0);
            }
        }

        public (string result1, string result2, string result3, string result4) ConvertDecimalToFourByte(int result)
        {
            try
            {
                // Convert the result to a 32-bit binary string
                string resultBinary = Convert.ToString(result, 2).PadLeft(32, '0');

                // Convert the binary string to four integers
                string binaryStr1 = resultBinary.Substring(24, 8);
                int result1 = Convert.ToInt32(binaryStr1, 2);
                // Hex digits come without padding or a prefix, so a byte of 5 gives "5" and 0x0A
                // gives "a".
                string hex1 = Convert.ToString(result1, 16);

                string binaryStr2 = resultBinary.Substring(16, 8);
                int result2 = Convert.ToInt32(binaryStr2, 2);
                string hex2 = Convert.ToString(result2, 16);

                string binaryStr3 = resultBinary.Substring(8, 8);
                int result3 = Convert.ToInt32(binaryStr3, 2);
                string hex3 = Convert.ToString(result3, 16);

                string binaryStr4 = resultBinary.Substring(0, 8);
                int result4 = Convert.ToInt32(binaryStr4, 2);
                string hex4 = Convert.ToString(result4, 16);

                return (hex1, hex2, hex3, hex4);
            }
            catch (Exception)
            {
                return ("", "", "", "");
            }
        }



        /// <summary>
        /// Joins all digit runs with nothing between them, so "v1.20a3" gives "1203"; null input
        /// gives an empty string.
        /// </summary>
        public string ExtractNumbers(string input)
        {
            try
            {
                string pattern = @"\d+";
                Regex regex = new Regex(pattern);
                MatchCollection matches = regex.Matches(input);
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (Match match in matches)
                {
                    sb.Append(match.Value);
                }
                return sb.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }


        public void ExportDGVToCSV(string directoryPath, string line)
        {

            // The name includes the time only to the second, so a second call within the same
            // second adds its line to the earlier file.
            string baseFilename = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_Log";
            string filename = baseFilename + ".csv";
            string filePath = Path.Combine(directoryPath, filename);


            // The file is appended to, so each call adds exactly one line.
            using (StreamWriter writer = new StreamWriter(filePath, true))
            {
                // Add the current timestamp as the first column
                writer.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ",");
                writer.Write(line);
                writer.WriteLine();
            }
        }



        /// <summary>
        /// Timestamps are kept thirty years behind real time and shifted forward here; the result
        /// is UTC.
        /// </summary>
        public string ConvertUnixTimeToString(long unixTime)
        {
            DateTimeOffset dateTime = new DateTimeOffset();
            try
            {
                dateTime = DateTimeOffset.FromUnixTimeSeconds(unixTime);
                dateTime = dateTime.AddYears(30);
            }
            catch (Exception)
            {

            }
            // An out-of-range value leaves the default DateTimeOffset, which prints as 0001-01-01
            // 00:00:00.
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Inverse of ConvertUnixTimeToString, reading the text as UTC; input must match
        /// "yyyy-MM-dd HH:mm:ss" exactly, or -1 is returned.
        /// </summary>
        public long ConvertStringToUnixTime(string dateString)
        {
            DateTimeOffset dateTime = new DateTimeOffset();
            try
            {
                // Try to parse the string to a DateTime using the specified format
                if (DateTimeOffset.TryParseExact(dateString, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out dateTime))
                {
                    // Subtract the thirty-year offset
                    dateTime = dateTime.AddYears(-30);
                }
                else
                {
                    // Return -1 if the string is not formatted correctly
                    return -1;
                }
            }
            catch (Exception)
            {

            }
            // Convert the DateTime to UnixTime
            return dateTime.ToUnixTimeSeconds();
        }


    }
}
