/*
 * Declares an empty path segment translator that produces Entity values. It overrides nothing, so
 * every segment gets the base behaviour.
 */
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;
using WebServices.Models.OData;
using PathSegmentTranslator = Microsoft.OData.UriParser.PathSegmentTranslator<WebServices.Services.OData.Entity>;

namespace WebServices.Services.OData.SelectPathBuilder
{
    internal class SelectPathBuilder : PathSegmentTranslator
    {
    }
}
