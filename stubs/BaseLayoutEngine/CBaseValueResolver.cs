// Replaces part of the maker's BaseLayoutEngine library: texts with language keys and values.
using System;
using System.Text.RegularExpressions;
using IXRIRIO.BaseLayoutEngine.DataModel;
using IXRIRIO.BaseResourceManager;

namespace IXRIRIO.BaseLayoutEngine
{
    /// <summary>
    /// Leading $ characters mark a language key ("$$$strTitle" reads strTitle); then each {name}
    /// in the text becomes the link resolver's value of name. Other marks stay as they are.
    /// </summary>
    public class CBaseValueResolver
    {
        private static readonly Regex s_valueRegex = new Regex(@"\{([^{}]+)\}");

        private CBaseLanguageResourceManager m_rm;
        private ILinkResolver m_linkResolver;

        public CBaseValueResolver(CBaseLanguageResourceManager a_rm, ILinkResolver a_linkResolver)
        {
            m_rm = a_rm;
            m_linkResolver = a_linkResolver;
        }

        public string parseText(string a_strText)
        {
            return parseText(a_strText, false);
        }

        /// <summary>
        /// With a_bSingleLine the line breaks become spaces, as titles and message boxes need.
        /// </summary>
        public string parseText(string a_strText, bool a_bSingleLine)
        {
            string strText = s_valueRegex.Replace(new CLString(a_strText, m_rm).ToString(),
                match => Convert.ToString(m_linkResolver.getCurrentValueAsObject(match.Groups[1].Value, null)));
            if (a_bSingleLine)
                strText = Regex.Replace(strText, @"\r\n|\r|\n", " ");
            return strText;
        }

        /// <summary>
        /// True when the text holds a value, so it must be parsed again when values change.
        /// </summary>
        public bool isVolatile(string a_strText)
        {
            return s_valueRegex.IsMatch(new CLString(a_strText, m_rm).ToString());
        }
    }
}
