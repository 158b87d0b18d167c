/*
 * A string-keyed dictionary of EngineDefinition values that adds nothing to Dictionary; keys
 * compare case-sensitively.
 */
using System.Collections.Generic;

namespace CALSANIX.Engine

{
    using DictionaryOfGenerators = Dictionary<string, EngineDefinition>;

    public class GeneratorsCollection : DictionaryOfGenerators
    {
   
    }
}
