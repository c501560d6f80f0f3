using System;
using System.Collections.Generic;
using System.Text;

namespace CommonTools
{
    /// <summary>
    /// Ordered set of parameters. Adding a name that already exists replaces its values and keeps
    /// its position.
    /// </summary>
    public class CommandLine
    {
        private List<CParam> _params = new List<CParam>();

        public CommandLine()
        {

        }

        public void AddParam(string param, params Object[] args)
        {
            foreach (CParam r_param in _params)
                if (r_param.Param == param)
                {
                    r_param.SetValues(args);
                    return;
                }

            _params.Add(new CParam(param, args));
        }

        public void RemoveParam(string param)
        {
            foreach (CParam r_param in _params)
                if (r_param.Param == param)
                {
                    _params.Remove(r_param);
                    return;
                }
        }

        /// <summary>
        /// Example: with " ", "=", "," and params a(1,2) and b(), the result is "a=1,2 b".
        /// </summary>
        public string Build(string p_p_separator, string p_v_separator, string v_v_separator)
        {
            StringBuilder line = new StringBuilder();
            foreach (CParam param in _params)
            {
                if (line.Length > 0)
                    line.Append(p_p_separator);

                line.Append(Build(param, p_v_separator, v_v_separator));
            }

            return line.ToString();
        }

        private string Build(CParam param, string p_v_separator, string v_v_separator)
        {
            StringBuilder result = new StringBuilder(param.Param);
            for (int i = 0; i < param.Values.Count; i++)
            {
                if (i == 0)
                    result.Append(p_v_separator);
                if (i > 0)
                    result.Append(v_v_separator);

                result.Append(param.Values[i]);
            }

            return result.ToString();
        }

        /// <summary>
        /// Splits command line string on command and arguments, splittig command string is as follows:
        /// 1. if command is suddounded by quotes, then command boundary is closing quote.
        /// 2. if command isn't surrounded by quotes, then command bounary is space character.
        /// Please notice that argument bounderies is just some number of following space characters.
        /// 
        /// Examples of correctly splitted strings:
        /// 
        ///  "c:\Program Files\Cyleno\CMIS\server.exe" -save 
        ///       command: "c:\Program Files\Cyleno\CMIS\server.exe" 
        ///       argument: -save
        /// 
        ///  c:\CMIS\server.exe -save  -force
        ///       command: c:\CMIS\server.exe 
        ///       argument: -save  -force
        ///       
        ///  c:\CMIS\server.exe " -save -force -user \" abc de \" "
        ///       command: c:\CMIS\server.exe
        ///       argument: " -save -force -user \" abc de \" "
        /// 
        /// </summary>
        /// <param name="commandLine">String that should be splitted</param>
        /// <param name="command">Splitted command, with its surrounding quotes if any</param>
        /// <param name="arguments">Splitted arguments</param>
        public static void Split(string commandLine, out string command, out string arguments)
        {
            // Group 1 is either a leading quoted run or the leading non-space run; group 4 is
            // everything after the spaces that follow it. With an unclosed leading quote, command
            // is just the quote character.
            System.Text.RegularExpressions.Match match = 
                System.Text.RegularExpressions.Regex.Match(commandLine, @"((^\""[^\""]*\"")|(^\S*))\s*(.*)$");
            if (!match.Success)
                throw new Exception("Failed to split command line: " + commandLine);

            command = match.Groups[1].ToString();
            arguments = match.Groups[4].ToString();
        }

        /// <summary>
        /// Values are stored as strings; a null argument throws in SetValues.
        /// </summary>
        private class CParam
        {
            private string _param;
            public string Param
            {
                get { return _param; }
            }

            public List<string> Values
            {
                get { return _values; }
            }
            private List<string> _values = new List<string>();

            public CParam(string param, params Object[] args)
            {
                _param = param;

                SetValues(args);
            }

            public void SetValues(params Object[] args)
            {
                _values.Clear();
                foreach (Object value in args)
                    _values.Add(value.ToString());
            }
        }
    }
}
