/*
 * Collects per-table customisation for the OData model: calculated properties, overrides keyed by
 * Pilot field name, complex types and an optional ownership filter. Each Add method returns the
 * same instance so calls can be chained, and each dictionary stays null until its first entry is
 * added, so readers must null-check it.
 */
using Pilot.Shared.Models;
using System;
using System.Collections.Generic;
using WebServices.Models.OData;
using WebServices.Services.OData;

namespace WebServices 
{
	class TableOverrideInfo
	{
		/// <summary>
		/// The modules object is stored for use by callbacks and cannot be replaced afterwards.
		/// </summary>
		public TableOverrideInfo(PrimaryModules pilotModules)
		{
			PilotModules = pilotModules;
		}

		public bool Skip { get; set; }
		public Dictionary<string, CalculatedProperty> CalculatedProperties { get; set; } // public field name
		public Dictionary<string, ElasticOverride> ElasticOverrides { get; set; } // pilot field name
		public Dictionary<string, RelationOverride> RelationOverrides { get; set; } // pilot field name
		public Dictionary<string, FixedOverride> FixedOverrides { get; set; } // pilot field name
		public Dictionary<string, ComplexTypeDef> ComplexTypes { get; set; }
		public PrimaryModules PilotModules { get; } // Used to give callback access to Pilot tables

		// Setting field to null indicates no filtering by ownership
		public Func<FileEntry, Belrelor.ManagedMMD, PilotODataContext, bool> OwnershipFilter { get; private set; }



		/// <summary>
		/// Keyed by the property's PublicName; a second property with the same name is ignored and
		/// the first is kept.
		/// </summary>
		public TableOverrideInfo AddCalculatedProperty(CalculatedProperty calculatedProperty)
		{
			if (CalculatedProperties == null)
				CalculatedProperties = new Dictionary<string, CalculatedProperty>();
			if (!CalculatedProperties.ContainsKey(calculatedProperty.PublicName))
				CalculatedProperties.Add(calculatedProperty.PublicName, calculatedProperty);
			return this;
		}

		/// <summary>
		/// The first override registered for a Pilot field name wins in all three overloads; later
		/// ones for that name are dropped without error.
		/// </summary>
		public TableOverrideInfo AddPropertyOverride(string propertyName, ElasticOverride elasticOverride)
		{
			if (ElasticOverrides == null)
				ElasticOverrides = new Dictionary<string, ElasticOverride>();
			if (!ElasticOverrides.ContainsKey(propertyName))
				ElasticOverrides.Add(propertyName, elasticOverride);
			return this;
		}


		public TableOverrideInfo AddPropertyOverride(string propertyName, RelationOverride relationOverride)
		{
			if (RelationOverrides == null)
				RelationOverrides = new Dictionary<string, RelationOverride>();
			if (!RelationOverrides.ContainsKey(propertyName))
				RelationOverrides.Add(propertyName, relationOverride);
			return this;
		}


		public TableOverrideInfo AddPropertyOverride(string propertyName, FixedOverride fixedOverride)
		{
			if (FixedOverrides == null)
				FixedOverrides = new Dictionary<string, FixedOverride>();
			if (!FixedOverrides.ContainsKey(propertyName))
				FixedOverrides.Add(propertyName, fixedOverride);
			return this;
		}

		/// <summary>
		/// Unlike the property methods, a duplicate TypeName makes Dictionary.Add throw
		/// ArgumentException.
		/// </summary>
		public TableOverrideInfo AddComplexType(ComplexTypeDef complexTypeDef)
		{
			if (ComplexTypes == null)
				ComplexTypes = new Dictionary<string, ComplexTypeDef>();
			ComplexTypes.Add(complexTypeDef.TypeName, complexTypeDef);
			return this;
		}

		/// <summary>
		/// Replaces any earlier filter; passing null turns ownership filtering off.
		/// </summary>
		public TableOverrideInfo AddOwnershipFilter(Func<FileEntry, Belrelor.ManagedMMD, PilotODataContext, bool> filter)
		{
			OwnershipFilter = filter;
			return this;
		}
	}
}
