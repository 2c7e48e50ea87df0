/*
 * Wraps a StringBuilder so text can be added in a chain, with each method returning the same
 * instance, and offers tab-indented variants for building indented text.
 */
using System.Linq;
using System.Text;

namespace Utility
{
    public class StringPlus
    {
        /// <summary>
        /// All appends accumulate here; ToString returns the text so far without clearing it.
        /// </summary>
        private StringBuilder builder = new StringBuilder();

        public StringPlus Append(string text)
        {
            builder.Append(text);
            return this;
        }

        public StringPlus AppendLine()
        {
            builder.AppendLine();
            return this;
        }

        public StringPlus AppendLine(string text)
        {
            builder.AppendLine(text);
            return this;
        }

        public StringPlus AppendTab(int num, string text)
        {
            builder.Append(GetTabString(num));
            builder.Append(text);
            return this;
        }

        /// <summary>
        /// For example, AppendTabLine(2, "x") adds two tabs, then x, then a line break.
        /// </summary>
        public StringPlus AppendTabLine(int num, string text)
        {
            builder.Append(GetTabString(num));
            builder.AppendLine(text);
            return this;
        }

        public override string ToString()
        {
            return builder.ToString();
        }

        private string GetTabString(int num)
        {
            StringBuilder buf = new StringBuilder();
            // A zero or negative count runs no iterations and gives an empty string.
            for (int i = 0; i < num; i++)
            {
                buf.Append("\t");
            }
            return buf.ToString();
        }
    }
}
