/*
 * An Entity Framework ObjectContext that exposes three entity sets: Groups, Users and Properties.
 * Each set is created on first access and cached in a field. Each AddTo method attaches a new
 * entity to the matching set under the same gb.A key, so the entity is tracked for a later save.
 */
using System.Data.Entity;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace LORRIRIA.Security
{
    public class SecureEntities : ObjectContext
    {
        private ObjectSet<Group> _Groups;
        public ObjectSet<Group> Groups
        {
            get
            {
                // The first get creates the ObjectSet, and every later get returns the same cached
                // instance.
                if (_Groups  == null)
                {
                    _Groups = CreateObjectSet<Group>(gb.A(1023739022));
                }
                return _Groups;
            }
        }

        private ObjectSet<User> _Users;
        public ObjectSet<User> Users
        {
            get
            {
                if (_Users  == null)
                {
                    _Users = CreateObjectSet<User>(gb.A(1023742400));
                }
                return _Users;
            }
        }

        private ObjectSet<Property> _Properties;
        public ObjectSet<Property> Properties
        {
            get
            {
                if (_Properties  == null)
                {
                    _Properties = CreateObjectSet<Property>(gb.A(1023691506));
                }
                return _Properties;
            }
        }
        public void AddToGroups(Group group)
        {
            // This uses the same gb.A key as the Groups property, so the added group goes into the
            // set that property exposes. AddToUsers and AddToProperties pair with their sets the
            // same way.
            base.AddObject(gb.A(1023739022), group);
        }

        public void AddToUsers(User user)
        {
            base.AddObject(gb.A(1023742400), user);
        }

        public void AddToProperties(Property property)
        {
            base.AddObject(gb.A(1023691506), property);
        }

    }
}
