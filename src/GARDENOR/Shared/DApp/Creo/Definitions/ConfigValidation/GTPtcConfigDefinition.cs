using System;
using System.Collections.Generic;
using System.Linq;

namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation
{
    /// <summary>
    /// Class GTPtcConfigDefinition.
    /// </summary>
    public class GTPtcConfigDefinition
    {
        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <value>The default value.</value>
        public string DefaultValue { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>The values.</value>
        public List<string> Values { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GTPtcConfigDefinition" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="values">The values.</param>
        /// <param name="defaultValue">The default value.</param>
        public GTPtcConfigDefinition(string name, string values, string defaultValue)
        {
            Name = name;
            // Empty entries are dropped, so "a,,b" gives [a, b] and an empty string gives an empty
            // list. Entries are not trimmed, and a null values argument throws.
            Values = values.Split([","], StringSplitOptions.RemoveEmptyEntries).ToList();
            // The default is not checked against Values.
            DefaultValue = defaultValue;
        }
    }
}
