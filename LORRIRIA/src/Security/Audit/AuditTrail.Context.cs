/*
 * Entity Framework context for the audit trail model, exposing its audit entries and name/value
 * properties as object sets. Each set is created on first access and then reused. The Add methods
 * stage new objects under the matching set name.
 */
namespace LORRIRIA.Security.Audit
{
    using System.Data.Objects;

    public partial class AuditTrailEntities : ObjectContext
    {
        /// <summary>
        /// The container name must match the entity container in the model.
        /// </summary>
        public AuditTrailEntities(string connectionString)
            : base(connectionString, "AuditTrailEntities")
        {
        }

        private ObjectSet<AuditTrailEntry> _AuditTrailEntries;
        private ObjectSet<Property> _Properties;

        public ObjectSet<AuditTrailEntry> AuditTrailEntries
        {
            get
            {
                // Created lazily and cached for later reads.
                if ((_AuditTrailEntries == null))
                {
                    _AuditTrailEntries = CreateObjectSet<AuditTrailEntry>("AuditTrailEntries");
                }
                return _AuditTrailEntries;
            }
        }

        public ObjectSet<Property> Properties
        {
            get
            {
                if ((_Properties == null))
                {
                    _Properties = CreateObjectSet<Property>("Properties");
                }
                return _Properties;
            }
        }

        public void AddToAuditTrailEntries(AuditTrailEntry auditTrailEntry)
        {
            base.AddObject("AuditTrailEntries", auditTrailEntry);
        }

        public void AddToProperties(Property property)
        {
            base.AddObject("Properties", property);
        }
    }
}
