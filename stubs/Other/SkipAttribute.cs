// Stands in for the Beebyte Obfuscator's [Skip] attribute (keeps a name unobfuscated); it has no effect here.
using System;

namespace Beebyte.Obfuscator
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class SkipAttribute : Attribute { }
}
