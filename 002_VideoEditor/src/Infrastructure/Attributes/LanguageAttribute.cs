/*
 * Names an interface language in its own writing and gives its culture code.
 */
using System;

namespace VideoEditor.Infrastructure.Attributes
{
    /// <summary>
    /// 语言特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LanguageAttribute : Attribute
    {
        public LanguageAttribute(string name, string culture)
        {
            Name = name;
            Culture = culture;
        }

        public string Name { get; }

        public string Culture { get; }
    }
}
