/*
 * Exposes three entity sets of an Entity Framework ObjectContext, for groups, users and
 * properties, each created on first read and then cached in a private field for the life of the
 * context. The Add methods hand new entities to the context by entity set name, and each uses the
 * same StringResolver id as its matching property so both address one set.
 */
using System.Data.Common;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Xml.Serialization;

namespace LORRIRIA.Security {
    public class SecureEntities : ObjectContext
    {
        #region Private Members

        /// <summary>
        /// Null until the Groups getter first runs; the Users and Properties fields follow the same
        /// pattern.
        /// </summary>
        private ObjectSet<Group> _Groups;
        private ObjectSet<User> _Users;
        private ObjectSet<Property> _Properties;

        #endregion Private Members


        #region Property Accessors

        public ObjectSet<Group> Groups
        {
            get
            {
                // Created only on the first read, so every later read returns the same cached
                // ObjectSet instance.
                if ((_Groups == null))
                {
                    _Groups = CreateObjectSet<Group>(StringResolver.GetString(1311376710));
                }

                return _Groups;
            }
        }

        public ObjectSet<User> Users
        {
            get
            {
                if ((_Users == null))
                {
                    _Users = CreateObjectSet<User>(StringResolver.GetString(1311439500));
                }

                return _Users;
            }
        }

        public ObjectSet<Property> Properties
        {
            get
            {
                if ((_Properties == null))
                {
                    _Properties = CreateObjectSet<Property>(StringResolver.GetString(1311464596));
                }

                return _Properties;
            }
        }

        #endregion Property Accessors


        #region Method Accessors

        public void AddToGroups(Group group)
        {
            // This id must resolve to the same set name used by the Groups property, otherwise
            // AddObject would target a different set from the one Groups queries.
            base.AddObject(StringResolver.GetString(1311376710), group);
        }

        public void AddToUsers(User user)
        {
            base.AddObject(StringResolver.GetString(1311439500), user);
        }

        public void AddToProperties(Property property)
        {
            // The new entity is only tracked by the context here; it reaches the store when
            // SaveChanges is called on the context.
            base.AddObject(StringResolver.GetString(1311464596), property);
        }

        #endregion Method Accessors
    }
}
