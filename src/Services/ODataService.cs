/*
 * Builds an OData entity data model once, at construction, from raw entity descriptions, writes
 * model files under a DataModel folder, and then answers requests routed by method name. Metadata
 * and service-document requests serialize the built model. Record queries resolve a relative OData
 * URI against a fixed service root and pass each path segment through a chain of translators. That
 * chain starts from a context over the caller's database handle and the builder's lookup tables.
 * The last translator writes the response into memory, which is returned as JSON.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Security.Claims;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Belrelor;

using Microsoft.OData.UriParser;
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.Edm.Csdl;
using Microsoft.OData.Edm.Validation;
using Microsoft.OData.Json;
using WebServices.Services.OData;
using WebServices.Models.OData;

namespace WebServices.Services
{
    /// <summary>
    /// Holds the model and lookup tables produced once by the constructor; every request builds its
    /// own translator context from them.
    /// </summary>
    class ODataService : IWebService
    {
        IEdmModel edmModel;
        /// <summary>
        /// Maps model sets and entity types back to their raw entries, taken from the builder after
        /// the model is built and passed into every request context.
        /// </summary>
        Dictionary<IEdmEntitySet, FileEntry> setsToFileEntry;
        Dictionary<IEdmEntityType, FileEntry> entityToFileEntry;
        /// <summary>
        /// Keyed without regard to case; the same instance goes to the builder, the overrides
        /// export and each request context.
        /// </summary>
        Dictionary<string, FileEntry> entityTypes;
        /// <summary>
        /// Relative path, so it resolves against the process's current directory, like the other
        /// DataModel paths below.
        /// </summary>
        static readonly string overridesPath = Path.Combine("DataModel", "ODataBuilder.Overrides.Generated.cs");

        public ODataService(Dictionary<string, List<FileEntry>> rawEntityTypes)
        {
            // Any exception from building or writing is printed to the console. A failed build is
            // passed on to the caller, so no service is left without a model; a failure to write
            // the files lets the constructor return normally with the built model.
            try
            {
                entityTypes = new Dictionary<string, FileEntry>(StringComparer.InvariantCultureIgnoreCase);
                var builder = new ODataBuilder(entityTypes);
                // Each Build call runs on the same builder in the order written, and GetModel
                // returns the finished model.
                edmModel =
                    builder
                        .BuildCommonTypes()
                        .BuildDefaultContainer()
                        .BuildEntities(rawEntityTypes)
                        .BuildEntityRelations()
                        .BuildSets()
                        .BuildFunctions()
                        .GetModel();
                setsToFileEntry = builder.SetsToFileEntry;
                entityToFileEntry = builder.EntityToFileEntry;

                // The folder must exist before the files below are written into it.
                if (!Directory.Exists("DataModel"))
                {
                    Directory.CreateDirectory("DataModel");
                }
                // The overrides file is generated only when absent, so an existing copy is left
                // untouched across restarts, while the CSDL file below is overwritten on every
                // construction.
                if (!File.Exists(overridesPath))
                {
                    CollectionOverrideExport.Export(entityTypes, overridesPath);
                }

                builder.SaveJson(Path.Combine("DataModel", "PilotTables.json"));

                WriteModelToCsdl(edmModel, Path.Combine("DataModel", "csdl.xml"));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                if (edmModel == null)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// The trailing slash matters: a relative query such as "Dealers?$top=5" is appended after
        /// v1/, whereas without the slash the v1 segment would be replaced during resolution.
        /// </summary>
        private static readonly Uri serviceRoot = new Uri("pilot://odata/v1/");

        /// <summary>
        /// Serializes the model as indented CSDL XML, overwriting any existing file at the path.
        /// </summary>
        public static void WriteModelToCsdl(IEdmModel model, string fileName)
        {
            var outputSettings = new XmlWriterSettings();
            outputSettings.Indent = true;
            outputSettings.IndentChars = "   ";

            using (XmlWriter writer = XmlWriter.Create(fileName, outputSettings))
            {
                // Write the model as CSDL
                IEnumerable<EdmError> errors;
                // TryWriteCsdl signals failure through its return value and error list instead of
                // throwing; each error is printed to the console, as the constructor does, and the
                // outcome is not passed back to the caller.
                if (!CsdlWriter.TryWriteCsdl(model, writer, CsdlTarget.OData, out errors))
                {
                    foreach (var item in errors)
                    {
                        Console.WriteLine(item.ErrorMessage);
                    }
                }
                writer.Flush();
            }
        }

        /// <summary>
        /// Dispatches on an exact, case-sensitive method name; any other name, including "Get" or
        /// "getmetadata", yields an error response instead of an exception.
        /// </summary>
        public string Route(ManagedPWS pws, string method, JToken data, ClaimsPrincipal claimsPrincipal)
        {
            switch (method)
            {
                case "get":
                    return Get(pws, data, claimsPrincipal);
                case "GetMetaData":
                    return GetMetadata(claimsPrincipal);
            }
            return Responses.CreateError("No matching method for " + method);
        }

        /// <summary>
        /// The metadata document is written into memory by the OData writer and returned as one
        /// JSON string value rather than parsed into JSON tokens.
        /// </summary>
        public string GetMetadata(ClaimsPrincipal claimsPrincipal)
        {
            // ToArray copies the whole buffer regardless of stream position, so no rewind is
            // needed here, unlike in Get.
            var memStream = new MemoryStream();
            IODataResponseMessage message = new InMemoryMessage { Stream = memStream };
            var settings = new ODataMessageWriterSettings() { };
            var messageWriter = new ODataMessageWriter(message, settings, edmModel);
            messageWriter.WriteMetadataDocument();
            return Responses.CreateSuccess(new JValue(Encoding.UTF8.GetString(memStream.ToArray())));
        }

        /// <summary>
        /// Generates a service document listing the model's container items; the service root in
        /// the settings lets the writer form the document's context URL.
        /// </summary>
        public string GetServiceDocument(ClaimsPrincipal claimsPrincipal)
        {
            var memStream = new MemoryStream();
            IODataResponseMessage message = new InMemoryMessage { Stream = memStream };
            var settings = new ODataMessageWriterSettings() { ODataUri = new ODataUri { ServiceRoot = serviceRoot } };
            var messageWriter = new ODataMessageWriter(message,settings);
            var serviceDoc = ODataUtils.GenerateServiceDocument(edmModel);
            messageWriter.WriteServiceDocument(serviceDoc);
            return Responses.CreateSuccess(new JValue(Encoding.UTF8.GetString(memStream.ToArray())));
        }

        /// <summary>
        /// Same flow as Get, but reads the query text from the Query property and hands the Content
        /// property to the final translator's post handling.
        /// </summary>
        string Post(ManagedPWS pws, JToken data, ClaimsPrincipal claimsPrincipal)
        {
            try
            {
                var queryString = data["Query"]?.ToString();
                var content = data["Content"];

                Uri queryUri = new Uri(serviceRoot, queryString);
                ODataUriParser uriParser = new ODataUriParser(edmModel, serviceRoot, queryUri);
                ODataUri uri = uriParser.ParseUri();

                var firstIdentifier = uri.Path.FirstSegment.Identifier;

                // Each request gets a fresh start translator and context bound to the caller's
                // database handle and claims.
                RootPathTranslator translator = new StartTranslator(new PilotODataContext(pws.dbapl, entityTypes, setsToFileEntry, entityToFileEntry, claimsPrincipal));

                // Segments are visited in path order; each returns the translator for the next
                // step, and null means the segment did not resolve, which ends the request with an
                // error naming that segment.
                foreach (ODataPathSegment segment in uri.Path)
                {
                    translator = segment.TranslateWith(translator);
                    if(translator==null)
                    {
                        return Responses.CreateError("Could not find identifier " + segment.Identifier);
                    }
                }

                var memStream = new MemoryStream();

                IODataResponseMessage message = new InMemoryMessage { Stream = memStream };
                var settings = new ODataMessageWriterSettings() { ODataUri = new ODataUri { ServiceRoot = serviceRoot } };
                var messageWriter = new ODataMessageWriter(message, settings, edmModel);
                translator.RunPostInContext(uri, messageWriter, content);

                // Writing leaves the stream positioned at its end; without rewinding, the JSON
                // reader would see no content.
                memStream.Seek(0,SeekOrigin.Begin);

                // The output is parsed back into a JToken so the success response embeds it as
                // JSON rather than as a string.
                return Responses.CreateSuccess(JToken.ReadFrom(new JsonTextReader(new StreamReader(memStream))));
            }
            catch (Exception ex)
            {
                return Responses.CreateError(ex.Message);
            }
        }

        /// <summary>
        /// Treats the whole data token as the query text, path plus query options, resolved
        /// relative to the service root.
        /// </summary>
        string Get(ManagedPWS pws, JToken data, ClaimsPrincipal claimsPrincipal)
        {
            try
            {
                var queryString = data.ToString();
                Uri queryUri = new Uri(serviceRoot,queryString);
                ODataUriParser uriParser = new ODataUriParser(edmModel, serviceRoot, queryUri);
                ODataUri uri = uriParser.ParseUri();

                var firstIdentifier = uri.Path.FirstSegment.Identifier;

                RootPathTranslator translator = new StartTranslator(new PilotODataContext(pws.dbapl, entityTypes, setsToFileEntry, entityToFileEntry, claimsPrincipal));

                foreach (ODataPathSegment segment in uri.Path)
                {
                    translator = segment.TranslateWith(translator);
                    if(translator==null)
                    {
                        return Responses.CreateError("Could not find identifier " + segment.Identifier);
                    }
                }

                var memStream = new MemoryStream();

                IODataResponseMessage message = new InMemoryMessage { Stream = memStream };
                var settings = new ODataMessageWriterSettings() { ODataUri = new ODataUri { ServiceRoot = serviceRoot } };
                var messageWriter = new ODataMessageWriter(message, settings, edmModel);
                translator.RunGetInContext(uri, messageWriter);

                memStream.Seek(0,SeekOrigin.Begin);

                return Responses.CreateSuccess(JToken.ReadFrom(new JsonTextReader(new StreamReader(memStream))));
            }
            catch (Exception ex)
            {
                return Responses.CreateError(ex.Message);
            }
        }
    }
}
