/*
 * Base for visitors that compile reference-type expression nodes into processors. A constant node
 * becomes a Constant of its value cast to T. A convert node compiles its source and, when
 * converting from a nullable type to a non-nullable one, wraps it so that a null result throws at
 * evaluation time.
 */
using System;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;

namespace WebServices.Services.OData.Filter.Visitors
{
    /// <summary>
    /// Query visitor to be used if the user doesn't actually want the value, but
    /// a reference to it.
    /// </summary>
    internal abstract class RefQueryNodeVisitor<T> : QueryNodeVisitor<IPilotProcessor<T>> where T : class
    {
        protected abstract IEdmType TypeDefinition { get; }

        public override IPilotProcessor<T> Visit(ConvertNode nodeIn)
        {
            IPilotProcessor<T> source = nodeIn.Source.Accept(this);
            // Example: for a nullable source converted to a non-nullable type the wrapper is
            // added. When the target is nullable, or the source is not, the source processor is
            // returned as is.
            if (!nodeIn.TypeReference.IsNullable && nodeIn.Source.TypeReference.IsNullable)
            {
                return PilotProcessor.Create(
                    vars =>
                    {
                        var val = source.Process(vars);
                        if (val == null)
                        {
                            throw new NullReferenceException(
                                "Tried to convert a nullable value to an actual value");
                        }

                        return val;
                    });
            }

            return source;
        }

        public override IPilotProcessor<T> Visit(ConstantNode nodeIn)
        {
            return new Constant<T>((T) nodeIn.Value);
        }
    }
}
