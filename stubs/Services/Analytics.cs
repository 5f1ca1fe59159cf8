// Stands in for the analytics SDK: each event is written as one line to the error console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Services
{
    public static class Analytics
    {
        public static void LogEvent(string name, IDictionary<string, object> parameters)
        {
            string args = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            Console.Error.WriteLine("[Analytics] " + name + (args.Length > 0 ? " {" + args + "}" : ""));
        }
    }
}
