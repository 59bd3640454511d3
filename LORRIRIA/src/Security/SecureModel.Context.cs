/*
 * Declares an Entity Framework object context over three entity sets (groups, users and
 * properties), plus an assembly-level relationship in which one Group has many Users. Each set is
 * exposed through a lazily created ObjectSet and has a matching AddTo method. The string set names
 * used for creation and insertion must match the set names in the "SecureEntities" container.
 */
[assembly: global::System.Data.Objects.DataClasses.EdmRelationshipAttribute("SecureModel", "FK_User_0", "Group", global::System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(LORRIRIA.Security.Group), "User", global::System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LORRIRIA.Security.User), true)]

namespace LORRIRIA.Security
{
    using System.Data.Objects;
    using System.Data.EntityClient;
    
    public class SecureEntities : ObjectContext
    {
        /// <summary>
        /// The second base argument names the default entity container, so the unqualified set
        /// names used below resolve against it.
        /// </summary>
        public SecureEntities(string connectionString)
            : base(connectionString, "SecureEntities")
        {
        }

    	/// <summary>
    	/// Each field stays null until its property is first read, then holds the cached set.
    	/// </summary>
    	private ObjectSet<Group> _Groups;
    	private ObjectSet<User> _Users;
        private ObjectSet<Property> _Properties;

        public ObjectSet<Group> Groups
        {
            get
            {
                // Only the first read creates the ObjectSet; later reads return the same cached
                // instance.
                if ((_Groups == null))
                {
                    _Groups = CreateObjectSet<Group>("Groups");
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
                    _Users = CreateObjectSet<User>("Users");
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
                    _Properties = CreateObjectSet<Property>("Properties");
                }
                return _Properties;
            }
        }
        
        public void AddToGroups(Group group)
        {
            // AddObject queues the entity in the Added state, and nothing is written until
            // SaveChanges is called on this context.
            base.AddObject("Groups", group);
        }
    
        public void AddToUsers(User user)
        {
            base.AddObject("Users", user);
        }

        public void AddToProperties(Property property)
        {
            base.AddObject("Properties", property);
        }
    }
}
