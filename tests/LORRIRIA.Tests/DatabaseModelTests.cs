using System;
using System.Collections.Generic;
using System.Data.Metadata.Edm;
using System.Data.Objects.DataClasses;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using LORRIRIA.Database;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// The EF4 contexts can't run under Mono: its System.Data.Entity carries none of the schema
    /// resources EF needs to read a csdl, ssdl or msl. These tests check what that path rests on:
    /// the model files embedded in LORRIRIA against the entity classes and the shipped SQLite
    /// files, and rows written and read back through the mapping, on a real SQLite file.
    /// </summary>
    public class DatabaseModelTests
    {
        static readonly Assembly Program = typeof(MTDBEntities).Assembly;
        /// <summary>
        /// These namespaces must match the model files' xmlns exactly; otherwise Elements finds
        /// nothing and the loops below pass without checking anything.
        /// </summary>
        static readonly XNamespace Edm = "http://schemas.microsoft.com/ado/2008/09/edm";
        static readonly XNamespace Ssdl = "http://schemas.microsoft.com/ado/2009/02/edm/ssdl";
        static readonly XNamespace Msl = "http://schemas.microsoft.com/ado/2008/09/mapping/cs";

        static XDocument Model(string resource)
        {
            // An unknown resource name gives a null stream, so NotNull fails with a clear message
            // rather than inside XDocument.Load.
            using (var stream = Program.GetManifestResourceStream(resource))
            {
                Assert.NotNull(stream);
                return XDocument.Load(stream);
            }
        }

        static string Shipped(string file) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);

        static string Copy(string file)
        {
            // Each test writes to its own copy under a fresh name, so the shipped file is never
            // changed and tests running in parallel share no file.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sqlite");
            File.Copy(Shipped(file), path);
            return path;
        }

        /// <summary>
        /// "MTDBModel.Dataset" gives "Dataset"; a name without a dot comes back whole, since
        /// LastIndexOf returns -1.
        /// </summary>
        static string Tail(string qualified) => qualified.Substring(qualified.LastIndexOf('.') + 1);

        /// <summary>
        /// A csdl property of any other Edm type throws KeyNotFoundException here, so a new column
        /// type needs an entry.
        /// </summary>
        static readonly Dictionary<string, Type> EdmTypes = new Dictionary<string, Type>
        {
            ["Int64"] = typeof(long), ["Int32"] = typeof(int), ["String"] = typeof(string),
            ["Binary"] = typeof(byte[]), ["Double"] = typeof(double), ["Boolean"] = typeof(bool),
        };

        static readonly Dictionary<string, RelationshipMultiplicity> Multiplicities = new Dictionary<string, RelationshipMultiplicity>
        {
            ["1"] = RelationshipMultiplicity.One, ["0..1"] = RelationshipMultiplicity.ZeroOrOne, ["*"] = RelationshipMultiplicity.Many,
        };

        [Fact]
        public void EntityClassesMatchTheConceptualModel()
        {
            var csdl = Model("MTDBModel.csdl");
            foreach (var entity in csdl.Root.Elements(Edm + "EntityType"))
            {
                var name = (string)entity.Attribute("Name");
                var type = Program.GetType("LORRIRIA.Database." + name);
                Assert.True(type != null, name);
                var edmType = type.GetCustomAttribute<EdmEntityTypeAttribute>(false);
                Assert.Equal(("MTDBModel", name), (edmType.NamespaceName, edmType.Name));
                // With no BaseType the class must derive from EntityObject directly; only the
                // short names are compared.
                Assert.Equal((string)entity.Attribute("BaseType") is string b ? Tail(b) : "EntityObject", type.BaseType.Name);
                Assert.Equal((bool?)entity.Attribute("Abstract") ?? false, type.IsAbstract);

                var keys = entity.Elements(Edm + "Key").Elements(Edm + "PropertyRef").Select(k => (string)k.Attribute("Name")).ToList();
                // DeclaredOnly leaves inherited properties to the check of the base entity, which
                // is also in the csdl.
                var declared = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                // Each scalar becomes one "Name Type key= null=" string, so a property missing on
                // either side or differing in type, key or nullability fails the sorted compare.
                // Every csdl Property must carry Nullable, or Value throws.
                var modelScalars = entity.Elements(Edm + "Property")
                    .Select(p => $"{p.Attribute("Name").Value} {EdmTypes[p.Attribute("Type").Value].Name} key={keys.Contains(p.Attribute("Name").Value)} null={p.Attribute("Nullable").Value.ToLowerInvariant()}");
                var classScalars = declared.Where(p => p.IsDefined(typeof(EdmScalarPropertyAttribute), false)).Select(p =>
                {
                    var a = p.GetCustomAttribute<EdmScalarPropertyAttribute>();
                    // int? is unwrapped to Int32 so it matches the Edm type; nullability is
                    // compared through the attribute instead.
                    return $"{p.Name} {(Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType).Name} key={a.EntityKeyProperty} null={a.IsNullable.ToString().ToLowerInvariant()}";
                });
                Assert.Equal(modelScalars.OrderBy(s => s), classScalars.OrderBy(s => s));

                var modelNavs = entity.Elements(Edm + "NavigationProperty")
                    .Select(n => $"{n.Attribute("Name").Value} {Tail(n.Attribute("Relationship").Value)} {n.Attribute("ToRole").Value}");
                var classNavs = declared.Where(p => p.IsDefined(typeof(EdmRelationshipNavigationPropertyAttribute), false)).Select(p =>
                {
                    var a = p.GetCustomAttribute<EdmRelationshipNavigationPropertyAttribute>();
                    return $"{p.Name} {a.RelationshipName} {a.TargetRoleName}";
                });
                Assert.Equal(modelNavs.OrderBy(s => s), classNavs.OrderBy(s => s));
            }

            // EF4 finds an association only through the assembly's EdmRelationship attributes.
            var relationships = Program.GetCustomAttributes<EdmRelationshipAttribute>().ToDictionary(r => r.RelationshipName);
            foreach (var association in csdl.Root.Elements(Edm + "Association"))
            {
                var ends = association.Elements(Edm + "End").ToList();
                var r = relationships[association.Attribute("Name").Value];
                // The csdl's two ends must match Role1 and Role2 in that order.
                Assert.Equal(
                    ends.Select(e => $"{e.Attribute("Role").Value} {Tail(e.Attribute("Type").Value)} {Multiplicities[e.Attribute("Multiplicity").Value]}"),
                    new[] { $"{r.Role1Name} {r.Role1Type.Name} {r.Role1Multiplicity}", $"{r.Role2Name} {r.Role2Type.Name} {r.Role2Multiplicity}" });
                // IsForeignKey must be true exactly when the association declares a
                // ReferentialConstraint.
                Assert.Equal(association.Element(Edm + "ReferentialConstraint") != null, r.IsForeignKey);
            }
        }

        [Theory]
        [InlineData("MTDBModel", "HCDB.sqlite")]
        [InlineData("SecureModel", "HCDB.sqlite")]
        [InlineData("AuditTrailModel", "HCLDB.sqlite")]
        public void ShippedFileHoldsTheStoreModelsTablesAsDeclared(string model, string file)
        {
            var ssdl = Model(model + ".ssdl");
            // Opened read-only so this check can never change the shipped file.
            using (var connection = new SQLiteConnection("Data Source=" + Shipped(file) + ";Read Only=True"))
            {
                connection.Open();
                foreach (var table in ssdl.Root.Elements(Ssdl + "EntityType"))
                {
                    var name = table.Attribute("Name").Value;
                    var keys = table.Elements(Ssdl + "Key").Elements(Ssdl + "PropertyRef").Select(k => k.Attribute("Name").Value).ToList();
                    var expected = table.Elements(Ssdl + "Property").Select(p =>
                        $"{p.Attribute("Name").Value} {p.Attribute("Type").Value} notnull={p.Attribute("Nullable").Value == "false"} pk={keys.Contains(p.Attribute("Name").Value)}");
                    var actual = new List<string>();
                    var command = connection.CreateCommand();
                    command.CommandText = "SELECT name, type, \"notnull\", pk FROM pragma_table_info(@table)";
                    command.Parameters.AddWithValue("@table", name);
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            actual.Add($"{reader.GetString(0)} {reader.GetString(1).ToLowerInvariant()} notnull={reader.GetInt64(2) != 0} pk={reader.GetInt64(3) != 0}");
                    Assert.Equal(expected.OrderBy(s => s), actual.OrderBy(s => s));
                }
            }
        }

        /// <summary>
        /// The columns a set's mapping gives a concrete entity type, and the discriminator it writes.
        /// </summary>
        static (string Table, Dictionary<string, string> Columns, KeyValuePair<string, string>? Condition) Mapping(XDocument msl, string set, string type)
        {
            var mapping = msl.Root.Descendants(Msl + "EntitySetMapping").Single(m => m.Attribute("Name").Value == set);
            var fragments = mapping.Elements(Msl + "EntityTypeMapping")
                .Where(t => t.Attribute("TypeName").Value.EndsWith("." + type) || t.Attribute("TypeName").Value.StartsWith("IsTypeOf("))
                .Select(t => t.Element(Msl + "MappingFragment")).ToList();
            // Single throws if the fragments carry more than one condition.
            var condition = fragments.Elements(Msl + "Condition").Select(c => new KeyValuePair<string, string>(c.Attribute("ColumnName").Value, c.Attribute("Value").Value)).ToList();
            var columns = new Dictionary<string, string>();
            foreach (var property in fragments.Elements(Msl + "ScalarProperty"))
                columns[property.Attribute("Name").Value] = property.Attribute("ColumnName").Value;
            // All fragments are taken to map to the first fragment's table.
            return (fragments[0].Attribute("StoreEntitySet").Value, columns, condition.Count == 0 ? (KeyValuePair<string, string>?)null : condition.Single());
        }

        static void Insert(SQLiteConnection connection, XDocument msl, string set, string type, Func<string, object> value)
        {
            var (table, columns, condition) = Mapping(msl, set, type);
            var names = columns.Values.ToList();
            var command = connection.CreateCommand();
            foreach (var property in columns)
                command.Parameters.AddWithValue("@" + property.Value, value(property.Key) ?? DBNull.Value);
            if (condition != null)
            {
                // The discriminator column is written with the mapping's value, as EF would, for
                // example DirectoryType for a DSHiddenRoot.
                names.Add(condition.Value.Key);
                command.Parameters.AddWithValue("@" + condition.Value.Key, condition.Value.Value);
            }
            // Parameters are named "@" plus the column name, so each mapped column name must also
            // be a valid parameter name.
            command.CommandText = $"INSERT INTO [{table}] ({string.Join(", ", names.Select(n => "[" + n + "]"))}) VALUES ({string.Join(", ", names.Select(n => "@" + n))})";
            Assert.Equal(1, command.ExecuteNonQuery());
        }

        static Dictionary<string, object> Select(SQLiteConnection connection, XDocument msl, string set, string type, string keyProperty, object key)
        {
            var (table, columns, _) = Mapping(msl, set, type);
            var command = connection.CreateCommand();
            command.CommandText = $"SELECT * FROM [{table}] WHERE [{columns[keyProperty]}] = @key";
            command.Parameters.AddWithValue("@key", key);
            using (var reader = command.ExecuteReader())
            {
                Assert.True(reader.Read());
                // DBNull becomes null so it compares equal to an unset nullable property.
                var row = Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, i => reader.IsDBNull(i) ? null : reader.GetValue(i));
                // Re-keyed from column names back to property names; only mapped columns are
                // returned.
                return columns.ToDictionary(c => c.Key, c => row[c.Value]);
            }
        }

        static IEnumerable<PropertyInfo> Scalars(Type type) => type.GetProperties().Where(p => p.IsDefined(typeof(EdmScalarPropertyAttribute), false));

        [Fact]
        public void DatasetAndItsFolderComeBackFromTheStoreAsTheyWent()
        {
            var msl = Model("MTDBModel.msl");
            var folder = new DSHiddenRoot { DirectoryID = 1, Name = "DSRoot", ParentID = -1, IsReadOnly = true };
            var data = new Dataset_Data { Index = 5, Data = new byte[] { 31, 139, 8, 0 } };
            var dataset = new LORRIRIA.Database.Dataset
            {
                DatasetID = 7, TimeZone = "UTC", Readings = 12, DirectoryID = 1, StartTime = 636000000000000000, EndTime = 636000000100000000,
                DeviceType = "Logger", Serial = "A1B2", User_DeviceID = "Freezer 3", Last_Cal = 0, ReadingRate = 0.5, Triggers = 2,
                OldDirectory = null, DownloadTime = null, IsRealtime = true, DataID = 5,
            };
            var path = Copy("HCDB.sqlite");
            try
            {
                using (var connection = new SQLiteConnection("Data Source=" + path))
                {
                    connection.Open();
                    // The folder and the data row go in before the dataset that refers to them
                    // through DirectoryID 1 and DataID 5.
                    var stored = new (object Entity, string Set, string Key)[] { (folder, "Directories", "DirectoryID"), (data, "Dataset_Data", "Index"), (dataset, "Datasets", "DatasetID") };
                    foreach (var (entity, set, _) in stored)
                        Insert(connection, msl, set, entity.GetType().Name, p => entity.GetType().GetProperty(p).GetValue(entity));

                    foreach (var (entity, set, key) in stored)
                    {
                        var type = entity.GetType();
                        var row = Select(connection, msl, set, type.Name, key, type.GetProperty(key).GetValue(entity));
                        // Read back through the entity class's own setters, as EF materializes it.
                        var copy = Activator.CreateInstance(type);
                        foreach (var property in Scalars(type))
                            property.SetValue(copy, row[property.Name] == null ? null : Convert.ChangeType(row[property.Name], Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType));
                        foreach (var property in Scalars(type))
                            Assert.Equal(property.GetValue(entity), property.GetValue(copy));
                    }

                    var discriminator = connection.CreateCommand();
                    discriminator.CommandText = "SELECT DirectoryType FROM Directories WHERE DirectoryID = 1";
                    Assert.Equal(nameof(DSHiddenRoot), discriminator.ExecuteScalar());
                }
            }
            finally
            {
                // Pooled connections keep the file open, and Delete would fail while they do.
                SQLiteConnection.ClearAllPools();
                File.Delete(path);
            }
        }

        [Theory]
        [InlineData("SecureModel", "HCDB.sqlite", "Users", "User", "UserID")]
        [InlineData("SecureModel", "HCDB.sqlite", "Groups", "Group", "GroupID")]
        [InlineData("AuditTrailModel", "HCLDB.sqlite", "AuditTrailEntries", "AuditTrailEntry", "EntryID")]
        public void UserAndAuditTrailEntryComeBackFromTheStoreAsTheyWent(string model, string file, string set, string type, string key)
        {
            var entity = Model(model + ".csdl").Root.Elements(Edm + "EntityType").Single(e => e.Attribute("Name").Value == type);
            // Int64 properties get 3 plus their position (the third gets 5), Booleans true and
            // strings their own name; any other type throws, so a new property type needs a branch
            // here.
            var values = entity.Elements(Edm + "Property").Select((p, i) => (Name: p.Attribute("Name").Value, Type: p.Attribute("Type").Value, i)).ToDictionary(p => p.Name, p =>
                p.Type == "Int64" ? (object)(3L + p.i) : p.Type == "Boolean" ? (object)true : p.Type == "String" ? p.Name + " of " + type : throw new InvalidOperationException(p.Type));
            var path = Copy(file);
            try
            {
                using (var connection = new SQLiteConnection("Data Source=" + path))
                {
                    connection.Open();
                    var msl = Model(model + ".msl");
                    Insert(connection, msl, set, type, p => values[p]);
                    // Comparing whole dictionaries means every mapped property must come back
                    // equal, CLR type included.
                    Assert.Equal(values, Select(connection, msl, set, type, key, values[key]));
                }
            }
            finally
            {
                SQLiteConnection.ClearAllPools();
                File.Delete(path);
            }
        }
    }
}
