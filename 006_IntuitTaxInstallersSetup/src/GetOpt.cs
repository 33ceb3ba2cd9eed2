using System;
using System.Collections.Generic;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Command line switches. argv holds the program as its first item. A spec "n?" declares the switch /n,
    /// "n=?" a switch that may carry a value: /n=value, /n:value or /n value. A switch starts with '/' or '-'
    /// and must be declared; any other token is the value of the switch before it, or ignored.
    /// </summary>
    public class GetOpt
    {
        private string[] m_args;
        private Dictionary<string, bool> m_takesValue = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> m_options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public GetOpt(string[] args)
        {
            m_args = args ?? new string[0];
        }

        public void SetOpts(string[] specs)
        {
            foreach (string spec in specs)
            {
                string name = spec.TrimEnd('?');
                bool takesValue = name.EndsWith("=");
                m_takesValue[name.TrimEnd('=')] = takesValue;
            }
        }

        public void Parse()
        {
            m_options.Clear();
            for (int i = 1; i < m_args.Length; i++)
            {
                string name;
                string value;
                if (!IsSwitch(m_args[i], out name, out value))
                {
                    continue;
                }
                if (!m_takesValue.ContainsKey(name))
                {
                    throw new InstallerException(string.Format("Unknown command line switch {0}", m_args[i]));
                }
                if (value == null && m_takesValue[name] && i + 1 < m_args.Length)
                {
                    string nextName, nextValue;
                    if (!IsSwitch(m_args[i + 1], out nextName, out nextValue) || !m_takesValue.ContainsKey(nextName))
                    {
                        value = m_args[++i];
                    }
                }
                m_options[name] = value;
            }
        }

        /// <summary>
        /// A token is a switch when it starts with '/' or '-' and its name (up to '=' or ':') is a single word.
        /// </summary>
        private bool IsSwitch(string token, out string name, out string value)
        {
            name = null;
            value = null;
            if (string.IsNullOrEmpty(token) || token.Length < 2 || (token[0] != '/' && token[0] != '-'))
            {
                return false;
            }
            string body = token.Substring(1);
            int separator = body.IndexOfAny(new char[] { '=', ':' });
            name = separator < 0 ? body : body.Substring(0, separator);
            if (separator >= 0)
            {
                value = body.Substring(separator + 1);
            }
            foreach (char c in name)
            {
                if (!char.IsLetterOrDigit(c))
                {
                    return false;
                }
            }
            return name.Length > 0;
        }

        public bool IsDefined(string name)
        {
            return m_options.ContainsKey(name);
        }

        public bool HasArgument(string name)
        {
            string value;
            return m_options.TryGetValue(name, out value) && !string.IsNullOrEmpty(value);
        }

        public string GetOptionArg(string name)
        {
            string value;
            return m_options.TryGetValue(name, out value) ? value : null;
        }
    }
}
