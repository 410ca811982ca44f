/*
 * Holds the context, file entry and record buffer needed to evaluate a search expression as a
 * boolean. Its only override, for binary operator nodes, defers to the base QueryNodeVisitor.
 */
using Microsoft.OData.UriParser;
using Belrelor;
using WebServices.Models.OData;

namespace WebServices.Services.OData.Search
{
    internal class SearchVisitor : QueryNodeVisitor<bool>
    {
        private readonly PilotODataContext context;
        private readonly FileEntry currentEntry;
        private readonly unsafe ManagedMMD recordMMD;

        public SearchVisitor(PilotODataContext context, FileEntry currentEntry, ManagedMMD recordMMD)
        {
            this.context = context;
            this.currentEntry = currentEntry;
            this.recordMMD = recordMMD;
        }

        public override bool Visit(BinaryOperatorNode nodeIn)
        {
            return base.Visit(nodeIn);
        }
    }
}
