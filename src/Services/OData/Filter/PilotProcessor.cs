/*
 * Defines the runtime parts of query evaluation: QueryRangeVariables maps range variable names to
 * the entities being tested, and processors compute a value from them. Constant returns a fixed
 * value, ProcessorDelegate wraps a function, and PilotProcessor offers factory methods for both.
 * Each processor implements both the typed Process and the object-returning Process.
 */
using System;
using System.Collections.Generic;
using Microsoft.OData.UriParser;
using WebServices.Models.OData;
using WebServices.Services.OData.Filter.Visitors;

namespace WebServices.Services.OData.Filter
{
    public class QueryRangeVariables
    {
        public Dictionary<string, Entity> Variables { get; } = new Dictionary<string, Entity>();

        public QueryRangeVariables(string defaultVarName, Entity defaultEntry)
        {
            DefaultVariable = defaultEntry;
            // When the name is null or empty, the default entity is kept only in DefaultVariable
            // and is not stored in the dictionary.
            if (!string.IsNullOrEmpty(defaultVarName))
            {
                Variables[defaultVarName] = DefaultVariable;
            }
        }

        public Entity DefaultVariable { get; set; }
        public Entity GetVariableOrDefault(string varName)
        {
            // A null, empty or unregistered name falls back to DefaultVariable. For example,
            // asking for "$it" when only "x" is registered returns the default.
            return !string.IsNullOrEmpty(varName) && Variables.TryGetValue(varName, out var variable) ? variable : DefaultVariable;
        }
    }

    public sealed class Constant<T> : IPilotProcessor<T>
    {
        public Constant(T value)
        {
            Value = value;
        }

        public T Value { get; }

        public T Process(QueryRangeVariables variables)
        {
            return Value;
        }

        /// <summary>
        /// The untyped form returns the same value, boxed when T is a value type.
        /// </summary>
        object IPilotProcessor.Process(QueryRangeVariables variables)
        {
            return Value;
        }
    }

    public static class PilotProcessor
    {
        public static IPilotProcessor<T> Constant<T>(T value)
        {
            return new Constant<T>(value);
        }

        public static IPilotProcessor<T> Create<T>(Func<QueryRangeVariables,T> process)
        {
            return new ProcessorDelegate<T>(process);
        }
    }

    public sealed class ProcessorDelegate<T> : IPilotProcessor<T>
    {
        private readonly Func<QueryRangeVariables, T> process;

        public ProcessorDelegate(Func<QueryRangeVariables, T> process)
        {
            // A null delegate is rejected when the processor is built, not when Process is first
            // called.
            this.process = process ?? throw new ArgumentNullException(nameof(process));
        }

        public T Process(QueryRangeVariables variables)
        {
            return process(variables);
        }

        object IPilotProcessor.Process(QueryRangeVariables variables)
        {
            return process(variables);
        }
    }
}
