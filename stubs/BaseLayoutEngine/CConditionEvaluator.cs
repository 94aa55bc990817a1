// Replaces part of the maker's BaseLayoutEngine library: the conditions of layout entries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace IXRIRIO.BaseLayoutEngine
{
    /// <summary>
    /// A condition is empty (true) or comparisons "a OP b" (==, !=, &lt;, &lt;=, &gt;, &gt;=)
    /// joined by &amp;&amp; and ||, where &amp;&amp; binds first. An operand is a number, a
    /// 'quoted' text, true, false or a name the link resolver gives a value; an operand alone is
    /// true when its value is true or not zero. It is parsed when built and evaluated only in
    /// updateResult.
    /// </summary>
    public class CConditionEvaluator
    {
        private static readonly Regex s_tokenRegex = new Regex(
            @"\G\s*(?:(?<op>==|!=|<=|>=|<|>|&&|\|\|)|'(?<text>[^']*)'|(?<number>-?\d+(?:\.\d+)?)(?![\w.])|(?<name>&[^\s=!<>&|']+|[A-Za-z_]\w*))");

        private class CName
        {
            public string name;
        }

        private class COperator
        {
            public string op;
        }

        private class CComparison
        {
            public object left;
            public string op;
            public object right;
        }

        private ILinkResolver m_linkResolver;
        // The || terms, each holding the comparisons joined by &&.
        private List<List<CComparison>> m_terms = new List<List<CComparison>>();

        public CConditionEvaluator(string a_strCondition, ILinkResolver a_linkResolver)
        {
            m_linkResolver = a_linkResolver;
            isConst = true;

            List<object> tokens = new List<object>();
            string strCondition = a_strCondition.Trim();
            int nPos = 0;
            while (nPos < strCondition.Length)
            {
                Match match = s_tokenRegex.Match(strCondition, nPos);
                if (!match.Success)
                    throw new ArgumentException("Invalid condition: " + a_strCondition);
                nPos += match.Length;
                if (match.Groups["op"].Success)
                    tokens.Add(new COperator() { op = match.Groups["op"].Value });
                else if (match.Groups["text"].Success)
                    tokens.Add(match.Groups["text"].Value);
                else if (match.Groups["number"].Success)
                    tokens.Add(double.Parse(match.Groups["number"].Value, CultureInfo.InvariantCulture));
                else if (match.Groups["name"].Value == "true" || match.Groups["name"].Value == "false")
                    tokens.Add(match.Groups["name"].Value == "true");
                else
                {
                    tokens.Add(new CName() { name = match.Groups["name"].Value });
                    isConst = false;
                }
            }
            if (tokens.Count > 0)
                parse(tokens, a_strCondition);
        }

        private void parse(List<object> a_tokens, string a_strCondition)
        {
            List<CComparison> term = new List<CComparison>();
            m_terms.Add(term);
            int i = 0;
            while (true)
            {
                if (i >= a_tokens.Count || isOperator(a_tokens[i]))
                    throw new ArgumentException("Invalid condition: " + a_strCondition);
                CComparison comparison = new CComparison() { left = a_tokens[i++] };
                if (i < a_tokens.Count && !isJoin(a_tokens[i], "&&") && !isJoin(a_tokens[i], "||"))
                {
                    if (!isOperator(a_tokens[i]))
                        throw new ArgumentException("Invalid condition: " + a_strCondition);
                    comparison.op = ((COperator)a_tokens[i++]).op;
                    if (i >= a_tokens.Count || isOperator(a_tokens[i]))
                        throw new ArgumentException("Invalid condition: " + a_strCondition);
                    comparison.right = a_tokens[i++];
                }
                term.Add(comparison);
                if (i >= a_tokens.Count)
                    return;
                if (isJoin(a_tokens[i], "||"))
                {
                    term = new List<CComparison>();
                    m_terms.Add(term);
                }
                else if (!isJoin(a_tokens[i], "&&"))
                    throw new ArgumentException("Invalid condition: " + a_strCondition);
                i++;
            }
        }

        private static bool isOperator(object a_token)
        {
            return a_token is COperator;
        }

        private static bool isJoin(object a_token, string a_strJoin)
        {
            return isOperator(a_token) && ((COperator)a_token).op == a_strJoin;
        }

        public bool currentValue { get; private set; }

        /// <summary>
        /// True when the condition names nothing, so its value never changes.
        /// </summary>
        public bool isConst { get; private set; }

        public void setCurrentValue(bool a_bValue)
        {
            currentValue = a_bValue;
        }

        public void updateResult()
        {
            bool bResult = m_terms.Count == 0;
            foreach (List<CComparison> term in m_terms)
                bResult |= term.TrueForAll(evaluate);
            currentValue = bResult;
        }

        private bool evaluate(CComparison a_comparison)
        {
            object left = getValue(a_comparison.left);
            double fLeft, fRight;
            if (a_comparison.op == null)
                return toNumber(left, out fLeft) && fLeft != 0;

            object right = getValue(a_comparison.right);
            int nCompare;
            if (toNumber(left, out fLeft) && toNumber(right, out fRight))
                nCompare = fLeft.CompareTo(fRight);
            else
                nCompare = string.CompareOrdinal(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture));

            switch (a_comparison.op)
            {
                case "==": return nCompare == 0;
                case "!=": return nCompare != 0;
                case "<": return nCompare < 0;
                case "<=": return nCompare <= 0;
                case ">": return nCompare > 0;
                default: return nCompare >= 0;
            }
        }

        private object getValue(object a_operand)
        {
            CName name = a_operand as CName;
            return name == null ? a_operand : m_linkResolver.getCurrentValueAsObject(name.name, null);
        }

        /// <summary>
        /// Numbers, booleans (1 and 0) and texts that read as numbers count as numbers.
        /// </summary>
        private static bool toNumber(object a_value, out double a_fValue)
        {
            a_fValue = 0;
            if (a_value is string)
                return double.TryParse((string)a_value, NumberStyles.Float, CultureInfo.InvariantCulture, out a_fValue);
            if (!(a_value is IConvertible))
                return false;
            a_fValue = Convert.ToDouble(a_value, CultureInfo.InvariantCulture);
            return true;
        }
    }
}
