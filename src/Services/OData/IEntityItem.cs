/*
 * Contract for an entity item that carries OData select/expand and filter clauses and confirms
 * query variables.
 */
using Microsoft.OData.UriParser;
using WebServices.Services.OData.Filter;

namespace WebServices.Services.OData {
  interface IEntityItem {
    SelectExpandClause SelectExpand { get; }
    FilterClause Filter { get; }

    bool Confirm(QueryRangeVariables queryVars);
  }
}
