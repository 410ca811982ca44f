/*
 * A processor turns query range variables into a result; the generic form hides the object version
 * behind a typed one.
 */
using Microsoft.OData.UriParser;
using Belrelor;
using WebServices.Models;

namespace WebServices.Services.OData.Filter {
  public interface IPilotProcessor {
    object Process(QueryRangeVariables variables);
  }

  public interface IPilotProcessor<T> : IPilotProcessor {
    new T Process(QueryRangeVariables variables);
  }
}
