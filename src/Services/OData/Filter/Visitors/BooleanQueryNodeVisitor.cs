/*
 * Builds a tree of processors that each give true or false for a filter expression, by walking the
 * parsed OData filter tree once and nesting closures; evaluation happens later, whenever Process
 * is called with a set of range variables. And/or nodes recurse into this same visitor, while
 * comparison nodes pick a typed visitor (entity, boolean, date, integer, floating or enum) from
 * the operands' EDM types, use it to turn both operands into typed processors, and join them with
 * an operator. Any operator and type pair not matched here falls through to the base visitor's
 * handling. Constants and search terms become leaf processors.
 */
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;

namespace WebServices.Services.OData.Filter.Visitors
{
    internal class BooleanQueryNodeVisitor : ValueQueryNodeVisitor<bool>
    {
        /// <summary>
        /// Reports the non-nullable Edm.Boolean definition as the type this visitor yields.
        /// </summary>
        protected override IEdmType TypeDefinition => EdmCoreModel.Instance.GetBoolean(false).Definition;

        /// <summary>
        /// The public parameterless constructor lets this class meet the new() constraint of
        /// CreateProcessor, which it uses on itself for boolean equality.
        /// </summary>
        public BooleanQueryNodeVisitor()
        {
        }

        public override IPilotProcessor<bool> Visit(AggregatedCollectionPropertyNode nodeIn)
        {
            return base.Visit(nodeIn);
        }

        /// <summary>
        /// Generic factory methods passed as method groups to CreateProcessor, where T is inferred
        /// from the delegate type, so one CreateProcessor call serves every operand type.
        /// </summary>
        private static class ProcessorCreation
        {
            public static IPilotProcessor<bool> EqualityProcessor<T>(IPilotProcessor<T> left, IPilotProcessor<T> right) where T : System.IEquatable<T>
            {
                return new EqualityProcessor<T>(left, right);
            }

            public static IPilotProcessor<bool> InequalityProcessor<T>(IPilotProcessor<T> left, IPilotProcessor<T> right) where T : System.IEquatable<T>
            {
                return new InequalityProcessor<T>(left, right);
            }
        }

        /// <summary>
        /// Makes one fresh V and visits both operands with it, so both sides come back as
        /// IPilotProcessor&lt;T&gt; of the same T, then lets the given factory combine them; V must
        /// yield IPilotProcessor&lt;T&gt; and have a parameterless constructor.
        /// </summary>
        private IPilotProcessor<bool> CreateProcessor<T, V>(BinaryOperatorNode nodeIn, System.Func<IPilotProcessor<T>, IPilotProcessor<T>, IPilotProcessor<bool>> processor) where V:QueryNodeVisitor<IPilotProcessor<T> >, new()
        {
            var visitor = new V();
            var left = nodeIn.Left.Accept(visitor);
            var right = nodeIn.Right.Accept(visitor);
            return processor(left, right);
        }

        public override IPilotProcessor<bool> Visit(BinaryOperatorNode nodeIn)
        {
            // Each case returns a processor when it recognises the operand types; otherwise it
            // breaks and the call ends at base.Visit below.
            switch (nodeIn.OperatorKind)
            {
                case BinaryOperatorKind.Or:
                    {
                        // Both operands of or and and must themselves be boolean, so they are
                        // visited with this visitor.
                        var left = nodeIn.Left.Accept(this);
                        var right = nodeIn.Right.Accept(this);
                        // The || in the closure skips the right side at evaluation time whenever
                        // the left side is true.
                        return PilotProcessor.Create((QueryRangeVariables vars) => left.Process(vars) || right.Process(vars));
                    }

                case BinaryOperatorKind.And:
                    {
                        var left = nodeIn.Left.Accept(this);
                        var right = nodeIn.Right.Accept(this);
                        // The && skips the right side whenever the left side is false.
                        return PilotProcessor.Create((QueryRangeVariables vars) => left.Process(vars) && right.Process(vars));
                    }

                case BinaryOperatorKind.Equal:
                    // A left operand with no type reference, or one of entity kind, is compared as
                    // an entity; this check runs first so later checks never see a null type
                    // reference on the left.
                    if (nodeIn.Left.TypeReference is null || nodeIn.Left.TypeReference.Definition.TypeKind == EdmTypeKind.Entity)
                    {
                        return CreateProcessor<Entity, EntityQueryNodeVisitor>(nodeIn, ProcessorCreation.EqualityProcessor);
                    }
                    // Boolean and date are chosen from the left type alone, while integer and
                    // floating need both sides of that kind; an integer compared with a floating
                    // value matches neither branch and goes to base.Visit.
                    if (EdmTypeSemantics.IsBoolean(nodeIn.Left.TypeReference))
                    {
                        return CreateProcessor<bool, BooleanQueryNodeVisitor>(nodeIn, ProcessorCreation.EqualityProcessor);
                    }
                    else if (EdmTypeSemantics.IsDate(nodeIn.Left.TypeReference))
                    {
                        return CreateProcessor<Date, DateNodeVisitor>(nodeIn, ProcessorCreation.EqualityProcessor);
                    }
                    else if (EdmTypeSemantics.IsIntegral(nodeIn.Left.TypeReference) && EdmTypeSemantics.IsIntegral(nodeIn.Right.TypeReference))
                    {
                        // Every integral width is read as long, so an Int32 5 and an Int64 5 both
                        // become 5L and compare equal.
                        return CreateProcessor<long, IntegerQueryNodeVisitor>(nodeIn, ProcessorCreation.EqualityProcessor);
                    }
                    else if (EdmTypeSemantics.IsFloating(nodeIn.Left.TypeReference) && EdmTypeSemantics.IsFloating(nodeIn.Right.TypeReference))
                    {
                        return CreateProcessor<double, FloatingQueryNodeVisitor>(nodeIn, ProcessorCreation.EqualityProcessor);
                    }
                    break;

                case BinaryOperatorKind.NotEqual:
                    // Same type selection as Equal, with the result negated by
                    // InequalityProcessor.
                    if (nodeIn.Left.TypeReference is null || nodeIn.Left.TypeReference.Definition.TypeKind == EdmTypeKind.Entity)
                    {
                        return CreateProcessor<Entity, EntityQueryNodeVisitor>(nodeIn, ProcessorCreation.InequalityProcessor);
                    }
                    if (EdmTypeSemantics.IsBoolean(nodeIn.Left.TypeReference))
                    {
                        return CreateProcessor<bool, BooleanQueryNodeVisitor>(nodeIn, ProcessorCreation.InequalityProcessor);
                    }
                    else if (EdmTypeSemantics.IsDate(nodeIn.Left.TypeReference))
                    {
                        return CreateProcessor<Date, DateNodeVisitor>(nodeIn, ProcessorCreation.InequalityProcessor);
                    }
                    else if (EdmTypeSemantics.IsIntegral(nodeIn.Left.TypeReference) && EdmTypeSemantics.IsIntegral(nodeIn.Right.TypeReference))
                    {
                        return CreateProcessor<long, IntegerQueryNodeVisitor>(nodeIn, ProcessorCreation.InequalityProcessor);
                    }
                    else if (EdmTypeSemantics.IsFloating(nodeIn.Left.TypeReference) && EdmTypeSemantics.IsFloating(nodeIn.Right.TypeReference))
                    {
                        return CreateProcessor<double, FloatingQueryNodeVisitor>(nodeIn, ProcessorCreation.InequalityProcessor);
                    }
                    break;

                case BinaryOperatorKind.GreaterThan:
                    // Ordering supports only dates, integers and floating values; entity and
                    // boolean operands break to base.Visit. Each branch makes one visitor for both
                    // sides, and the inner braces only limit its scope.
                    if (EdmTypeSemantics.IsDate(nodeIn.Left.TypeReference))
                    {
                        IPilotProcessor<Date> left, right;
                        {
                            var visitor = new DateNodeVisitor();
                            left = nodeIn.Left.Accept(visitor);
                            right = nodeIn.Right.Accept(visitor);
                        }
                        // Uses Date's ordering operators, so the earlier calendar date is the
                        // smaller one.
                        return PilotProcessor.Create((QueryRangeVariables vars) => left.Process(vars) > right.Process(vars));
                    }
                    else if (EdmTypeSemantics.IsIntegral(nodeIn.Left.TypeReference) && EdmTypeSemantics.IsIntegral(nodeIn.Right.TypeReference))
                    {
                        IPilotProcessor<long> left, right;
                        {
                            var visitor = new IntegerQueryNodeVisitor();
                            left = nodeIn.Left.Accept(visitor);
                            right = nodeIn.Right.Accept(visitor);
                        }
                        // Both operands are read as long, so mixed integral widths compare by
                        // value.
                        return PilotProcessor.Create((QueryRangeVariables vars) => left.Process(vars) > right.Process(vars));
                    }
                    else if (EdmTypeSemantics.IsFloating(nodeIn.Left.TypeReference) && EdmTypeSemantics.IsFloating(nodeIn.Right.TypeReference))
                    {
                        IPilotProcessor<double> left, right;
                        {
                            var visitor = new FloatingQueryNodeVisitor();
                            left = nodeIn.Left.Accept(visitor);
                            right = nodeIn.Right.Accept(visitor);
                        }
                        return PilotProcessor.Create((QueryRangeVariables vars) => left.Process(vars) > right.Process(vars));
                    }
                    break;

                case BinaryOperatorKind.GreaterThanOrEqual:
                    if (EdmTypeSemantics.IsDate(nodeIn.Left.TypeReference))
                    {
                        IPilotProcessor<Date> left, right;
                        {
                            var visitor = new DateNodeVisitor();
                            left = nodeIn.Left.Accept(visitor);
                            right = nodeIn.Right.Accept(visitor);
                        }
                        // Same pattern as GreaterThan with >=; both sides are evaluated on every
                        // call.
                        return PilotProcessor.Create((QueryRangeVariables vars) => left.Process(vars) >= right.Process(vars));
                    }
                    else if (EdmTypeSemantics.IsIntegral(nodeIn.Left.TypeReference) && EdmTypeSemantics.IsIntegral(nodeIn.Right.TypeReference))
                    {
                        IPilotProcessor<long> left, right;
                        {
                            var visitor = new IntegerQueryNodeVisitor();
                            left = nodeIn.Left.Accept(visitor);
                            right = nodeIn.Right.Accept(visitor);
                        }
                        return PilotProcessor.Create((QueryRangeVariables vars) => left.Process(vars) >= right.Process(vars));
                    }
                    else if (EdmTypeSemantics.IsFloating(nodeIn.Left.TypeReference) && EdmTypeSemantics.IsFloating(nodeIn.Right.TypeReference))
                    {
                        IPilotProcessor<double> left, right;
                        {
                            var visitor = new FloatingQueryNodeVisitor();
                            left = nodeIn.Left.Accept(visitor);
                            right = nodeIn.Right.Accept(visitor);
                        }
                        return PilotProcessor.Create((QueryRangeVariables vars) => left.Process(vars) >= right.Process(vars));
                    }
                    break;

                case BinaryOperatorKind.LessThan:
                    if (EdmTypeSemantics.IsDate(nodeIn.Left.TypeReference))
                    {
                        IPilotProcessor<Date> left, right;
                        {
                            var visitor = new DateNodeVisitor();
                            left = nodeIn.Left.Accept(visitor);
                            right = nodeIn.Right.Accept(visitor);
                        }
                        // Strictly less than; equal dates give false.
                        return PilotProcessor.Create((QueryRangeVariables vars) => left.Process(vars) < right.Process(vars));
                    }
                    else if (EdmTypeSemantics.IsIntegral(nodeIn.Left.TypeReference) && EdmTypeSemantics.IsIntegral(nodeIn.Right.TypeReference))
                    {
                        IPilotProcessor<long> left, right;
                        {
                            var visitor = new IntegerQueryNodeVisitor();
                            left = nodeIn.Left.Accept(visitor);
                            right = nodeIn.Right.Accept(visitor);
                        }
                        return PilotProcessor.Create((QueryRangeVariables vars) => left.Process(vars) < right.Process(vars));
                    }
                    else if (EdmTypeSemantics.IsFloating(nodeIn.Left.TypeReference) && EdmTypeSemantics.IsFloating(nodeIn.Right.TypeReference))
                    {
                        IPilotProcessor<double> left, right;
                        {
                            var visitor = new FloatingQueryNodeVisitor();
                            left = nodeIn.Left.Accept(visitor);
                            right = nodeIn.Right.Accept(visitor);
                        }
                        return PilotProcessor.Create((QueryRangeVariables vars) => left.Process(vars) < right.Process(vars));
                    }
                    break;

                case BinaryOperatorKind.LessThanOrEqual:
                    if (EdmTypeSemantics.IsDate(nodeIn.Left.TypeReference))
                    {
                        IPilotProcessor<Date> left, right;
                        {
                            var visitor = new DateNodeVisitor();
                            left = nodeIn.Left.Accept(visitor);
                            right = nodeIn.Right.Accept(visitor);
                        }
                        // Less than or equal; equal dates give true.
                        return PilotProcessor.Create((QueryRangeVariables vars) => left.Process(vars) <= right.Process(vars));
                    }
                    else if (EdmTypeSemantics.IsIntegral(nodeIn.Left.TypeReference) && EdmTypeSemantics.IsIntegral(nodeIn.Right.TypeReference))
                    {
                        IPilotProcessor<long> left, right;
                        {
                            var visitor = new IntegerQueryNodeVisitor();
                            left = nodeIn.Left.Accept(visitor);
                            right = nodeIn.Right.Accept(visitor);
                        }
                        return PilotProcessor.Create((QueryRangeVariables vars) => left.Process(vars) <= right.Process(vars));
                    }
                    else if (EdmTypeSemantics.IsFloating(nodeIn.Left.TypeReference) && EdmTypeSemantics.IsFloating(nodeIn.Right.TypeReference))
                    {
                        IPilotProcessor<double> left, right;
                        {
                            var visitor = new FloatingQueryNodeVisitor();
                            left = nodeIn.Left.Accept(visitor);
                            right = nodeIn.Right.Accept(visitor);
                        }
                        return PilotProcessor.Create((QueryRangeVariables vars) => left.Process(vars) <= right.Process(vars));
                    }
                    break;

                case BinaryOperatorKind.Has:
                    // A collection on the left breaks out of the switch and is left to base.Visit.
                    if(EdmTypeSemantics.IsCollection(nodeIn.Left.TypeReference))
                    {
                        break;
                    }
                    else if(EdmTypeSemantics.IsEnum(nodeIn.Left.TypeReference))
                    {
                        IPilotProcessor<long> left, right;
                        {
                            // Both sides are read as long values by a visitor given the left
                            // operand's enum type, so a flag literal on the right is resolved
                            // against that same type.
                            var visitor = new EnumQueryNodeVisitor(nodeIn.Left.TypeReference.Definition as EdmEnumType);
                            left = nodeIn.Left.Accept(visitor);
                            right = nodeIn.Right.Accept(visitor);
                        }
                        // True when the left value holds every bit of the right: left 5 (binary
                        // 101) with right 4 gives true; with right 2 false; with right 6 false,
                        // because bit 2 is not set in 5; a right value of 0 is always true.
                        return PilotProcessor.Create((QueryRangeVariables vars) => (left.Process(vars) & right.Process(vars)) == right.Process(vars));
                    }
                    break;
            }

            // Fallback for every operator and type pair not handled above.
            return base.Visit(nodeIn);
        }

        public override IPilotProcessor<bool> Visit(ConstantNode nodeIn)
        {
            // The unboxing cast only works when the constant holds a bool; any other value,
            // including null, throws while the tree is being built, not during evaluation.
            return new Constant<bool>((bool)nodeIn.Value);
        }

        public override IPilotProcessor<bool> Visit(SearchTermNode nodeIn)
        {
            // The search text is passed unchanged; matching happens inside SearchProcessor.
            return new SearchProcessor(nodeIn.Text);
        }

        /// <summary>
        /// Evaluates both operand processors on every call, left first, and compares their results.
        /// </summary>
        private sealed class EqualityProcessor<T> : IPilotProcessor<bool> where T : System.IEquatable<T>
        {
            private readonly IPilotProcessor<T> left, right;

            public EqualityProcessor(IPilotProcessor<T> left, IPilotProcessor<T> right)
            {
                this.left = left;
                this.right = right;
            }

            public bool Process(QueryRangeVariables variables)
            {
                T leftValue = left.Process(variables), rightValue = right.Process(variables);
                // A null left equals only a null right; otherwise IEquatable<T>.Equals decides.
                // For value types such as long or Date the null test is always false, so Equals is
                // always used.
                return leftValue is null ? rightValue is null : leftValue.Equals(rightValue);
            }

            /// <summary>
            /// The non-generic interface member boxes the bool result for callers that work with
            /// object.
            /// </summary>
            object IPilotProcessor.Process(QueryRangeVariables variables)
            {
                return Process(variables);
            }
        }

        private sealed class InequalityProcessor<T> : IPilotProcessor<bool> where T : System.IEquatable<T>
        {
            private readonly IPilotProcessor<T> left, right;

            public InequalityProcessor(IPilotProcessor<T> left, IPilotProcessor<T> right)
            {
                this.left = left;
                this.right = right;
            }

            public bool Process(QueryRangeVariables variables)
            {
                T leftValue = left.Process(variables), rightValue = right.Process(variables);
                // Exact negation of EqualityProcessor: a null left differs from any non-null
                // right, and two nulls are not unequal.
                return leftValue is null ? !(rightValue is null) : !leftValue.Equals(rightValue);
            }

            object IPilotProcessor.Process(QueryRangeVariables variables)
            {
                return Process(variables);
            }
        }
    }
}
