/*
 * Holds one request's filter, search and select/expand clauses and decides whether a record passes
 * them. SetProcessors compiles each non-null filter or search expression into a boolean processor
 * with a BooleanQueryNodeVisitor, and Confirm runs both processors against the query range
 * variables. A processor starts as a constant true and stays so when its clause or expression is
 * null, so a request with neither clause accepts every record.
 */
using System;
using Microsoft.OData.UriParser;
using WebServices.Models.OData;
using WebServices.Services.OData.Filter;
using WebServices.Services.OData.Search;

namespace WebServices.Services.OData
{
    internal class EntityItem : IEntityItem
    {
        public FilterClause Filter { get; private set; }
        public Microsoft.OData.UriParser.SelectExpandClause SelectExpand { get; set; }
        public Microsoft.OData.UriParser.SearchClause SearchClause { get; private set; }
        private IPilotProcessor<bool> FilterProcessor = new WebServices.Services.OData.Filter.Constant<bool>(true);
        private IPilotProcessor<bool> SearchProcessor = new WebServices.Services.OData.Filter.Constant<bool>(true);

        public bool Confirm(QueryRangeVariables queryVars)
        {
            // The && short-circuits, so the search processor is not run for a record the filter
            // already rejected.
            return FilterProcessor.Process(queryVars) && SearchProcessor.Process(queryVars);
        }

        public void SetProcessors(FilterClause filter, SearchClause search, PilotODataContext context)
        {
            Filter = filter;
            if (Filter?.Expression != null)
            {
                var visitor = new WebServices.Services.OData.Filter.Visitors.BooleanQueryNodeVisitor();
                FilterProcessor = Filter.Expression.Accept(visitor);
            }

            SearchClause = search;
            if (SearchClause?.Expression != null)
            {
                var visitor = new WebServices.Services.OData.Filter.Visitors.BooleanQueryNodeVisitor();
                SearchProcessor = SearchClause.Expression.Accept(visitor);
            }
        }
    }
}
