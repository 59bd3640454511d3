/*
 * Declares the serializable result shapes that server and database calls hand back, nested under
 * one container class and mostly derived from an empty Base contract. Most types only carry data,
 * but a few do work. Two save-result constructors turn SQL state codes and ids into CloudResult
 * values. UserInfo keeps its Flags and SecurityLevel string in step. LoggerInfo recomputes
 * connected, state and error text whenever a tracked input changes, and RelayInfo derives
 * connection and next-reboot values from ping age, boot time and interval. Several types send
 * dates as formatted strings behind private DataMember fields and expose typed properties over
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.Serialization;

using PRIRONOR.Cloud.Common.AspApi;
using Mod = PRIRONOR.Cloud.Common.DB.ModelDefs;
using VelleNix.Units;
using PRIRONOR.Cloud.Common.DB;
using MTCommon.Extensions;
using System.Xml;

namespace PRIRONOR.Cloud.Common.DB
{
    /// <summary>
    /// A container only: it has no DataContract and no members of its own, so each nested type is
    /// referenced as ServerResultData.X and serialized on its own.
    /// </summary>
    public class ServerResultData
    {
        /// <summary>
        /// An empty common contract that most result types here derive from. Any of them can
        /// therefore be held through one Base-typed reference, and Base itself adds nothing to the
        /// serialized form.
        /// </summary>
        [DataContract]
        public class Base
        {

        }

        /// <summary>
        /// Wraps a single int result. Value can be set only inside the class, through the
        /// constructors, or by the serializer.
        /// </summary>
        [DataContract]
        public class Int : Base
        {
            /// <summary>
            /// Value has a private setter and is still serialized, because DataMember works on
            /// non-public setters.
            /// </summary>
            private Int() : this(0) { }

            public Int(int val)
            {
                Value = val;
            }

            [DataMember]
            public int Value { get; private set; }
        }

        /// <summary>
        /// Wraps a single string result. The public constructor stores val as given, so a null
        /// passed in stays null.
        /// </summary>
        [DataContract]
        public class Text : Base
        {
            /// <summary>
            /// The private parameterless constructor starts Value at "" for code paths that need a
            /// no-argument instance. Deserialization itself does not call it.
            /// </summary>
            private Text() : this("") { }

            public Text(string val)
            {
                Value = val;
            }

            [DataMember]
            public string Value { get; private set; }
        }

        /// <summary>
        /// Outcome of an account save: the two new row ids, a CloudResult chosen from the SQL
        /// state, and any database message.
        /// </summary>
        [DataContract]
        public class AccountSaveResults : Base
        {
            [DataMember]
            public int AccountId;
            [DataMember]
            public int ContactInfoId;

            [DataMember]
            public CloudResult SaveResult;
            [DataMember]
            public string ErrorMessage;

            /// <summary>
            /// The ids are stored whatever the outcome. For example, state "00000" with accountId
            /// 12 and contactInfoId 0 falls through to Exception. State "45000" gives
            /// AccountAlreadyExists without looking at the ids at all.
            /// </summary>
            public AccountSaveResults(int accountId, int contactInfoId, string mysqlErrorNumber, string mysqlErrorMsg)
            {
                AccountId = accountId;
                ContactInfoId = contactInfoId;

                // The codes are SQLSTATE values: "00000" means no error, and "45000" is the state
                // raised by a user-defined SIGNAL. Even with "00000", the result counts as success
                // only when both ids came back positive; otherwise it is reported as Exception,
                // and the message may be empty.
                if (mysqlErrorNumber == "00000" && accountId > 0 && contactInfoId > 0)
                {
                    // ErrorMessage is not assigned on success, so it stays null here even when a
                    // message was passed in.
                    SaveResult = CloudResult.Success;
                }
                else if (mysqlErrorNumber == "45000")
                {
                    SaveResult = CloudResult.AccountAlreadyExists;
                    ErrorMessage = mysqlErrorMsg;
                }
                else
                {
                    SaveResult = CloudResult.Exception;
                    ErrorMessage = mysqlErrorMsg;
                }
            }
        }

        /// <summary>
        /// Outcome of a user save. UserId and ContactInfoId are nullable, but this constructor
        /// always fills them from plain ints, so an instance built here holds values, possibly
        /// zero.
        /// </summary>
        [DataContract]
        public class UserSaveResults : Base
        {
            [DataMember]
            public int? UserId;
            [DataMember]
            public int? ContactInfoId;

            [DataMember]
            public CloudResult SaveResult;
            [DataMember]
            public string ErrorMessage;

            /// <summary>
            /// Only the "00000" state is examined in detail; any other state, "45000" included, is
            /// reported as Exception. Success needs positive accountId and contactInfoId, while
            /// userId is stored but never tested. Otherwise a positive conflictingUserId selects an
            /// outcome from that user's flags.
            /// </summary>
            public UserSaveResults(int userId, int accountId, int contactInfoId, int conflictingUserId, int conflictingUserAccountId, int conflictingUserFlags, string mysqlErrorNumber, string mysqlErrorMsg)
            {
                // Both ids are stored before any test, so they are present even on failure.
                UserId = userId;
                ContactInfoId = contactInfoId;

                // With "00000" but no saved ids and no conflicting user, none of the branches
                // assigns SaveResult, so it keeps the default CloudResult value.
                if (mysqlErrorNumber == "00000")
                {
                    if (accountId > 0 && contactInfoId > 0)
                    {
                        SaveResult = CloudResult.Success;
                    }
                    else if (conflictingUserId > 0)
                    {
                        // The checks run in priority order: a password reset in progress, then a
                        // required reset, then active or not. Each outcome is split by whether the
                        // conflicting user belongs to the same account.
                        Mod.UserFlags flags = (Mod.UserFlags)conflictingUserFlags;

                        // For example, flags holding both PwdResetInitiated and Active, with
                        // accountId 5 and conflictingUserAccountId 7, stop at this first test and
                        // give UserPasswordResetInProcessDifferentAccount.
                        if (flags.HasFlag(Mod.UserFlags.PwdResetInitiated))
                        {
                            // The comparison uses the caller's accountId as given. A zero
                            // accountId therefore counts as the same account only when the
                            // conflicting user's account id is also zero.
                            if (accountId == conflictingUserAccountId)
                            {
                                SaveResult = CloudResult.UserPasswordResetInProcess;
                            }
                            else
                            {
                                SaveResult = CloudResult.UserPasswordResetInProcessDifferentAccount;
                            }
                        }
                        else if (flags.HasFlag(Mod.UserFlags.PwdResetRequired))
                        {
                            if (accountId == conflictingUserAccountId)
                            {
                                SaveResult = CloudResult.UserPasswordResetRequiredButNotInitiated;
                            }
                            else
                            {
                                SaveResult = CloudResult.UserPasswordResetRequiredButNotInitiatedDifferentAccount;
                            }
                        }
                        else if (flags.HasFlag(Mod.UserFlags.Active))
                        {
                            if (accountId == conflictingUserAccountId)
                            {
                                SaveResult = CloudResult.UserAlreadyExists;
                            }
                            else
                            {
                                SaveResult = CloudResult.UserAlreadyExistsDifferentAccount;
                            }
                        }
                        else if (!flags.HasFlag(Mod.UserFlags.Active))
                        {
                            if (accountId == conflictingUserAccountId)
                            {
                                SaveResult = CloudResult.UserAlreadyExistsUnverified;
                            }
                            else
                            {
                                SaveResult = CloudResult.UserAlreadyExistsUnverifiedDifferentAccount;
                            }
                        }
                        else if (flags.HasFlag(Mod.UserFlags.Active))
                        {
                            SaveResult = CloudResult.Success;
                        }
                        else
                        {
                            SaveResult = CloudResult.Exception;
                        }
                    }
                }
                else
                {
                    SaveResult = CloudResult.Exception;
                }

                // The message is copied in every outcome, including success.
                ErrorMessage = mysqlErrorMsg;
            }
        }

        /// <summary>
        /// User record sent to clients: identity, auth and password-hash text, account and contact
        /// details, per-user settings and two status booleans. Flags and SecurityLevel are two
        /// views of one role, and each setter writes the other's backing field.
        /// </summary>
        [DataContract]
        public class UserInfo : Base
        {
            /// <summary>
            /// DataContractSerializer fills members in alphabetical order by default, so Flags
            /// arrives before SecurityLevel. The Flags setter then sees an empty level and derives
            /// one, and the SecurityLevel setter that follows rewrites the admin bits from the
            /// received level.
            /// </summary>
            private Mod.UserFlags FFlags;
            /// <summary>
            /// Once FSecurityLevel holds any text, assigning Flags changes only the bits and the
            /// level string is not derived again. Set SecurityLevel afterwards to bring the two
            /// back in line.
            /// </summary>
            [DataMember]
            public Mod.UserFlags Flags
            {
                get
                {
                    return FFlags;
                }

                set
                {
                    FFlags = value;

                    // The level is derived only when none is set yet. Precedence is Admin over
                    // LoggerAdmin over Inactive. An active user with neither admin bit is left
                    // with no level.
                    if (String.IsNullOrEmpty(FSecurityLevel))
                    {
                        // For example, flags with both Admin and LoggerAdmin give "Admin". Flags
                        // with neither admin bit and no Active bit give "Inactive".
                        if (FFlags.HasFlag(Mod.UserFlags.Admin))
                        {
                            FSecurityLevel = "Admin";
                        }
                        else if (FFlags.HasFlag(Mod.UserFlags.LoggerAdmin))
                        {
                            FSecurityLevel = "LoggerAdmin";
                        }
                        else if (!FFlags.HasFlag(Mod.UserFlags.Active))
                        {
                            FSecurityLevel = "Inactive";
                        }
                    }
                }
            }

            /// <summary>
            /// Backing string for the role. Null or empty means no level yet, which is the only
            /// state in which the Flags setter fills it in.
            /// </summary>
            private string FSecurityLevel;
            [DataMember]
            public string SecurityLevel
            {
                get
                {
                    return FSecurityLevel;
                }

                set
                {
                    FSecurityLevel = value;

                    // Start from an active user with no admin bits, so the string alone decides
                    // the role. Any value other than the three known ones yields a plain active
                    // user.
                    FFlags |= Mod.UserFlags.Active;
                    // For example, FFlags of Admin|Active with value "LoggerAdmin" become Active
                    // after these two lines and Active|LoggerAdmin after the branch below, before
                    // normalization.
                    FFlags &= ~(Mod.UserFlags.Admin | Mod.UserFlags.LoggerAdmin);

                    if (value == "Admin")
                    {
                        FFlags |= Mod.UserFlags.Admin;
                    }
                    else if (value == "LoggerAdmin")
                    {
                        FFlags |= Mod.UserFlags.LoggerAdmin;
                    }
                    else if (value == "Inactive")
                    {
                        // Inactive clears Unset as well as Active.
                        FFlags &= ~(Mod.UserFlags.Active | Mod.UserFlags.Unset);
                    }

                    // The normalization runs after the role bits are applied, so it sees the final
                    // combination.
                    FFlags = FFlags.SetUserFlags();
                }
            }

            /// <summary>
            /// The nested objects and the settings list are created here, so code that builds a
            /// UserInfo can fill them at once. A deserialized instance skips this constructor and
            /// holds only what arrived.
            /// </summary>
            public UserInfo()
            {
                // Field and type share the name AccountInfo. C# reads the left side as the field
                // and the right side as the nested type, and the same holds for ContactInfo.
                AccountInfo = new AccountInfo();
                ContactInfo = new ContactInfo();
                Settings = new List<Setting>();
            }

            [DataMember]
            public int UserId;

            [DataMember]
            public string Auth;

            [DataMember]
            public AccountInfo AccountInfo;

            [DataMember]
            public ContactInfo ContactInfo;

            [DataMember]
            public bool Current;

            [DataMember]
            public string PwdHash;

            [DataMember]
            public string Email;

            [DataMember]
            public string FirstName;

            [DataMember]
            public string LastName;

            [DataMember]
            public bool HasLoggerNotifications;

            [DataMember]
            public bool HasTriggeredAlarms;

            /// <summary>
            /// One stored setting, addressed by the Cat, Grp and Item strings, with its Value kept
            /// as text.
            /// </summary>
            [DataContract]
            public class Setting
            {
                [DataMember]
                public string Cat;
                [DataMember]
                public string Grp;
                [DataMember]
                public string Item;
                [DataMember]
                public string Value;
            }

            [DataMember]
            public List<Setting> Settings;
        }

        /// <summary>
        /// Account record: ids, name, creation value, account flags, migration status, billing and
        /// contact details, and the id arrays for groups, loggers, relays and users.
        /// </summary>
        [DataContract]
        public class AccountInfo : Base
        {
            public AccountInfo()
            {
            }

            /// <summary>
            /// Sets serverFlag when basicFlag is true.
            /// </summary>
            private void AssignBasicFlag(bool basicFlag, Mod.AcctFlags serverFlag)
            {
                // Bits are only added, never cleared, so a flag already present in Flags survives
                // a false basicFlag.
                if (basicFlag) { Flags |= serverFlag; }
            }

            /// <summary>
            /// Copies from the full API account shape. Flags starts at the enum's default through
            /// this() and gains one bit per true basic flag. MigrationStatus, GroupIds and UserIds
            /// are not copied and keep their defaults.
            /// </summary>
            public AccountInfo(AspApi.BasicResultData.AccountInfoFull accountInfo) : this()
            {
                AccountId = accountInfo.AccountId;
                AcctName = accountInfo.AcctName;
                UniqueID = accountInfo.UniqueID;
                Created = accountInfo.Created;

                // For example, a source with Active and Demo true and the others false yields
                // Flags equal to Active | Demo.
                AssignBasicFlag(accountInfo.AcctFlags.Active, Mod.AcctFlags.Active);
                AssignBasicFlag(accountInfo.AcctFlags.Basic, Mod.AcctFlags.Basic);
                AssignBasicFlag(accountInfo.AcctFlags.BasicPlus, Mod.AcctFlags.BasicPlus);
                AssignBasicFlag(accountInfo.AcctFlags.Demo, Mod.AcctFlags.Demo);

                // These constructors read through the nested objects, so a null BillingInfo or
                // ContactInfo in the source throws here.
                BillingInfo = new BillingInfo(accountInfo.BillingInfo);
                ContactInfo = new ContactInfo(accountInfo.ContactInfo);

                // Arrays are reference types, so this object and the source share the same
                // LoggerIds and RelayIds arrays; a change through either shows in both.
                LoggerIds = accountInfo.LoggerIds;
                RelayIds = accountInfo.RelayIds;
            }

            [DataMember]
            public int AccountId;

            [DataMember]
            public string AcctName;

            [DataMember]
            public string UniqueID;

            [DataMember]
            public long Created;

            [DataMember]
            public Mod.AcctFlags Flags;

            [DataMember]
            public Mod.AcctMigrationStatus MigrationStatus;

            [DataMember]
            public BillingInfo BillingInfo;

            [DataMember]
            public ContactInfo ContactInfo;

            [DataMember]
            public int[] GroupIds;

            [DataMember]
            public int[] LoggerIds;

            [DataMember]
            public int[] RelayIds;

            [DataMember]
            public int[] UserIds;
        }

        /// <summary>
        /// Pairs one account record with its users. The users list starts empty for instances built
        /// in code, while ai starts null.
        /// </summary>
        [DataContract]
        public class AccountUsersInfo : Base
        {
            public AccountUsersInfo()
            {
                users = new List<UserInfo>();
            }

            [DataMember]
            public AccountInfo ai;

            [DataMember]
            public List<UserInfo> users;
        }

        /// <summary>
        /// Holds one ui and one ai reference. Both start null.
        /// </summary>
        [DataContract]
        public class UserAccountInfo : Base
        {
            public UserAccountInfo() { }

            [DataMember]
            public UserInfo ui;

            [DataMember]
            public AccountInfo ai;
        }

        /// <summary>
        /// Billing details: a contact, the jsmsLastBill and jsmsFreeUntil values, balance, stored
        /// card fields and the logger and user limits.
        /// </summary>
        [DataContract]
        public class BillingInfo : Base
        {
            public BillingInfo()
            {
            }

            /// <summary>
            /// Copies each field of the full API billing shape one to one. The nested contact goes
            /// through the ContactInfo constructor, which reads its members, so a null nested
            /// contact throws.
            /// </summary>
            public BillingInfo(AspApi.BasicResultData.BillingInfoFull billingInfo) : this()
            {
                BillingInfoId = billingInfo.BillingInfoId;
                ContactInfo = new ContactInfo(billingInfo.ContactInfo);

                jsmsLastBill = billingInfo.jsmsLastBill;
                jsmsFreeUntil = billingInfo.jsmsFreeUntil;
                AcctBalance = billingInfo.AcctBalance;

                CCToken = billingInfo.CCToken;
                CCLastFour = billingInfo.CCLastFour;
                CCExpiryYr = billingInfo.CCExpiryYr;
                CCExpiryMo = billingInfo.CCExpiryMo;
                CCBrand = billingInfo.CCBrand;

                MaxAllowedLoggers = billingInfo.MaxAllowedLoggers;
                MaxBilledLoggers = billingInfo.MaxBilledLoggers;
                MaxUsers = billingInfo.MaxUsers;
            }

            [DataMember]
            public int BillingInfoId;

            [DataMember]
            public ContactInfo ContactInfo;

            [DataMember]
            public long jsmsLastBill;

            [DataMember]
            public long jsmsFreeUntil;

            [DataMember]
            public double AcctBalance;

            [DataMember]
            public string CCToken;

            [DataMember]
            public string CCLastFour;

            [DataMember]
            public short CCExpiryYr;

            [DataMember]
            public byte CCExpiryMo;

            [DataMember]
            public string CCBrand;

            [DataMember]
            public int MaxAllowedLoggers;

            [DataMember]
            public int MaxBilledLoggers;

            [DataMember]
            public int MaxUsers;
        }

        /// <summary>
        /// Contact text fields with their row id. Every field is a plain DataMember with no derived
        /// behaviour.
        /// </summary>
        [DataContract]
        public class ContactInfo : Base
        {
            public ContactInfo()
            {
            }

            /// <summary>
            /// A field-by-field copy of the full API contact shape. Nothing is trimmed or checked,
            /// and a null argument throws on the first read.
            /// </summary>
            public ContactInfo(AspApi.BasicResultData.ContactInfoFull contactInfo) : this()
            {
                ContactInfoId = contactInfo.ContactInfoId;
                Address1 = contactInfo.Address1;
                Address2 = contactInfo.Address2;
                Address3 = contactInfo.Address3;
                City = contactInfo.City;
                State = contactInfo.State;
                Zip = contactInfo.Zip;
                Country = contactInfo.Country;
                Phone = contactInfo.Phone;
                Email = contactInfo.Email;
                Company = contactInfo.Company;
                Sms = contactInfo.Sms;
            }

            [DataMember]
            public int ContactInfoId;

            [DataMember]
            public string Address1;

            [DataMember]
            public string Address2;

            [DataMember]
            public string Address3;

            [DataMember]
            public string City;

            [DataMember]
            public string State;

            [DataMember]
            public string Zip;

            [DataMember]
            public string Country;

            [DataMember]
            public string Phone;

            [DataMember]
            public string Email;

            [DataMember]
            public string Company;

            [DataMember]
            public string Sms;
        }


        /// <summary>
        /// Holds alid, an optional chan, ad and jsms exactly as assigned. No member is derived from
        /// another.
        /// </summary>
        [DataContract]
        public class TriggeredAlarmInfo : Base
        {
            public TriggeredAlarmInfo()
            {
            }

            [DataMember]
            public int alid;

            [DataMember]
            public int? chan;

            [DataMember]
            public AlarmDef ad;

            [DataMember]
            public long jsms;
        }


        /// <summary>
        /// Number-and-name pair for one Mod.UnitTypeGroup value. The parameterless constructor
        /// leaves val at 0 and name null.
        /// </summary>
        [DataContract]
        public class UnitTypeInfo
        {
            public UnitTypeInfo() { }
            public UnitTypeInfo(Mod.UnitTypeGroup utg)
            {
                // Convert.ToInt32 gives the enum's underlying number, and ToString gives its
                // identifier. For a combination of flags, ToString gives a comma-separated list.
                this.val = Convert.ToInt32(utg);
                this.name = utg.ToString();
            }

            [DataMember]
            public int val;
            [DataMember]
            public string name;
        }

        /// <summary>
        /// Same as UnitTypeInfo, plus desc taken from the GetDescription extension for the same
        /// value.
        /// </summary>
        [DataContract]
        public class UnitTypeGroupInfo
        {
            public UnitTypeGroupInfo() { }
            public UnitTypeGroupInfo(Mod.UnitTypeGroup utg)
            {
                this.val = Convert.ToInt32(utg);
                this.name = utg.ToString();
                this.desc = utg.GetDescription();
            }

            [DataMember]
            public int val;
            [DataMember]
            public string name;
            [DataMember]
            public string desc;
        }

        /// <summary>
        /// Holds the six constructor arguments as given. There is no parameterless constructor,
        /// which DataContractSerializer does not need because it creates instances without running
        /// one.
        /// </summary>
        [DataContract]
        public class ChannelInfo
        {
            public ChannelInfo(int ci, Mod.UnitTypeGroup utg, UnitType ut, UnitType dut, string desc, string name)
            {
                this.Ci = ci;
                this.Utg = utg;
                this.Ut = ut;
                this.Dut = dut;
                this.Desc = desc;
                this.Name = name;
            }

            [DataMember]
            public int Ci;
            [DataMember]
            public Mod.UnitTypeGroup Utg;
            [DataMember]
            public VelleNix.Units.UnitType Ut;
            [DataMember]
            public VelleNix.Units.UnitType Dut;
            [DataMember]
            public string Desc;
            [DataMember]
            public string Name;
        }


        /// <summary>
        /// Full logger record. Most members are plain data. The dvcstate, dsage, attached,
        /// lastreadingtimestamp and relaylastbooted setters recompute connected, the stored state
        /// and error through updateConnected and updateDeviceState, which can call each other.
        /// </summary>
        [DataContract]
        public class LoggerInfo : Base
        {
            /// <summary>
            /// DataContractSerializer does not run constructors. utgs is only pre-created for
            /// objects built in code; a received object holds whatever was sent.
            /// </summary>
            public LoggerInfo()
            {
                utgs = new HashSet<Mod.UnitTypeGroup>();
            }

            [DataMember]
            public uint luid;

            [DataMember]
            public string model;

            [DataMember]
            public string sernum;

            [DataMember]
            public string dvcid;

            [DataMember]
            public int channel;

            [DataMember]
            public int numrdgs;

            [DataMember]
            public int? numrdgsgrph;

            [DataMember]
            public long caldate;

            [DataMember]
            public long startdate;

            [DataMember]
            public double rdgratesecs;

            [DataMember]
            public int[] rdgrates;

            [DataMember(Name = "dvcstate")]
            private Mod.LoggerStates _dvcstate;
            [DataMember]
            public string error;

            [DataMember]
            public DbAuth.Clients client;

            [DataMember(Name = "dsage")]
            private int _dsage;

            [DataMember]
            public int ownacctid;

            [DataMember]
            public Mod.MiWiLoggerOwner owner;

            [DataMember]
            public ChannelInfo[] chans;

            /// <summary>
            /// rlysn, rlyname and rlyconnected are plain fields, so changing them recomputes
            /// nothing. Set them before the tracked properties so that updateDeviceState sees them.
            /// A null rlysn skips both the relay-down check and the restart check.
            /// </summary>
            [DataMember]
            public string rlysn;

            [DataMember]
            public string rlyname;

            [DataMember]
            public bool rlyconnected;

            // non-zero when claim task's are pending:
            [DataMember]
            public int[] rlytasks;

            [DataMember(Name = "attached")]
            private bool _attached;

            [DataMember]
            public int rssi;

            [DataMember]
            public int batt;

            /// <summary>
            /// age is a plain field and takes no part in the connected test, which reads dsage.
            /// </summary>
            [DataMember]
            public int age;

            [DataMember]
            public TriggeredAlarmInfo[] alarms;

            [DataMember]
            public int? lgid;

            /// <summary>
            /// lgs has no default, so it is null on a new LoggerInfo, unlike utgs.
            /// </summary>
            [DataMember]
            public List<LoggerGroupInfo> lgs;

            /// <summary>
            /// Being a set, utgs keeps one entry when the same unit type group is added twice.
            /// </summary>
            [DataMember]
            public HashSet<Mod.UnitTypeGroup> utgs;

            /// <summary>
            /// Derived by updateConnected whenever a tracked input changes. A value assigned
            /// directly lasts only until the next such change.
            /// </summary>
            [DataMember]
            public bool connected;

            /// <summary>
            /// The wire carries the private backing fields, and deserialization sets fields
            /// directly. So none of these setters, and none of the state recomputation, runs on a
            /// received object; connected and error arrive exactly as sent.
            /// </summary>
            [IgnoreDataMember]
            public Mod.LoggerStates dvcstate
            {
                get { return _dvcstate; }

                // Each setter recomputes only when the value actually changes, so assigning the
                // same value again does not refresh connected or error.
                set { if (_dvcstate != value) { _dvcstate = value; updateConnected(); } }
            }

            [IgnoreDataMember]
            public int dsage
            {
                get { return _dsage; }

                set { if (_dsage != value) { _dsage = value; updateConnected(); } }
            }

            [IgnoreDataMember]
            public bool attached
            {
                get { return _attached; }

                set { if (_attached != value) { _attached = value; updateConnected(); } }
            }

            /// <summary>
            /// A change here goes straight to updateDeviceState rather than updateConnected. So a
            /// new timestamp refreshes the error text and the restart check, but uses connected as
            /// last computed.
            /// </summary>
            [IgnoreDataMember]
            public long lastreadingtimestamp
            {
                get { return _lastreadingtimestamp; }

                set { if (_lastreadingtimestamp != value) { _lastreadingtimestamp = value; updateDeviceState(); } }
            }

            /// <summary>
            /// While this is null, RestartNeeded returns false, so the switch to NoReadings cannot
            /// happen until a boot time is set.
            /// </summary>
            [IgnoreDataMember]
            public DateTime? relaylastbooted
            {
                get { return _relaylastbooted; }

                set { if (_relaylastbooted != value) { _relaylastbooted = value; updateDeviceState(); } }
            }

            public bool RestartNeeded()
            {
                // lastreadingtimestamp is in milliseconds and is divided down to seconds. A
                // restart is needed once the expected next reading is more than 1800 s overdue and
                // the relay has been up for more than 1800 s. For example, a last reading at
                // 1,000,000,000,000 ms with rdgratesecs 60 trips only after 1,000,001,860 s Unix
                // time. The result is always false while relaylastbooted is null or the state is
                // not Running.
                return relaylastbooted.HasValue && dvcstate == Mod.LoggerStates.Running && (lastreadingtimestamp / 1000 + rdgratesecs + 1800) < Time_t.UtcNow() &&
                    (Time_t.FromDateTime(relaylastbooted.Value) + 1800) < Time_t.UtcNow();
            }

            /// <summary>
            /// For example, attached true, state Running and a dsage below the timeout give
            /// connected true. The same values with attached false give false, and the state test
            /// below then runs.
            /// </summary>
            private void updateConnected()
            {
                // && binds tighter than ||, so this reads ((attached && Running) || Stopped) &&
                // dsage < 300. A Stopped logger counts as connected even when it is not attached,
                // as long as dsage is under 300.
                connected = (attached && dvcstate == Mod.LoggerStates.Running || dvcstate == Mod.LoggerStates.Stopped) && dsage < Constants.Relay.DisconnectedTimeout;

                // This writes the backing field rather than the dvcstate property. Going through
                // the property would call updateConnected again from inside itself. Once the state
                // is Disconnected, this test fails, which ends the back-and-forth with
                // updateDeviceState. NoReadings, set by updateDeviceState, is kept.
                if (!connected && (byte)dvcstate != 0 && dvcstate != Mod.LoggerStates.Disconnected && dvcstate != Mod.LoggerStates.NoReadings)
                {
                    _dvcstate = Mod.LoggerStates.Disconnected;
                    updateDeviceState();
                }
            }

            [IgnoreDataMember]
            private long _lastreadingtimestamp;

            [IgnoreDataMember]
            private DateTime? _relaylastbooted;

            /// <summary>
            /// Sets the error text in priority order: relay down, then logger not connected, then a
            /// running logger behind a relay that is overdue, and otherwise a cleared text. A
            /// connected running logger behind a relay that is not overdue keeps its previous error
            /// text.
            /// </summary>
            private void updateDeviceState()
            {
                // A logger behind a relay that is down is forced to Disconnected, whatever it
                // reported. This branch sets the relay-restart message after updateConnected has
                // run.
                if (!rlyconnected && rlysn != null)
                {
                    _dvcstate = Mod.LoggerStates.Disconnected;
                    updateConnected();
                    error = $"{rlyname} is disconnected - Please restart the relay";
                }
                else if (!connected)
                {
                    // The hint names the MT4 computer when the logger has no relay serial number,
                    // and the relay otherwise.
                    error = $"Disconnected: Remove & reinsert logger battery - replace if necessary. Logger must be in RF range of {(rlysn == null ? "MT4 computer" : "relay")}. Metal objects can interfere with RF signals.";
                }
                else if (dvcstate == Mod.LoggerStates.Running && rlysn != null)
                {
                    if (RestartNeeded())
                    {
                        // This goes through the dvcstate property, not the field, so the change
                        // runs updateConnected. NoReadings is neither Running nor Stopped, so
                        // connected becomes false there.
                        dvcstate = Mod.LoggerStates.NoReadings;
                        error = "Too much time has passed without a reading: Please stop and restart logger";
                    }
                }
                else
                {
                    error = "";
                }
            }
        }


        /// <summary>
        /// Wraps a single summary entry in li, which is pre-created for instances built in code.
        /// </summary>
        [DataContract]
        public class OneLoggerSummary : Base
        {
            public OneLoggerSummary()
            {
                // LoggerSummary.LoggerInfo is the nested summary type. It is not
                // ServerResultData.LoggerInfo.
                li = new LoggerSummary.LoggerInfo();
            }

            [DataMember]
            public LoggerSummary.LoggerInfo li; // summary of one logger
        }

        /// <summary>
        /// A list of summary entries. Each entry pairs a serial number with a full logger record,
        /// its readings and two reading flags.
        /// </summary>
        [DataContract]
        public class LoggerSummary : Base
        {
            public LoggerSummary()
            {
                // The explicit LoggerSummary.LoggerInfo names the same nested type that the lis
                // field declares.
                lis = new List<LoggerSummary.LoggerInfo>();
            }

            /// <summary>
            /// Here too the element type is the nested summary class, not the full logger record.
            /// </summary>
            [DataMember]
            public List<LoggerInfo> lis; // list of all the loggers for this user; each one is a summary

            [DataContract]
            public class LoggerInfo
            {
                public LoggerInfo()
                {
                    // An entry built in code never starts with a null serial.
                    SerialNum = "";
                    // Inside LoggerSummary the bare name LoggerInfo means this nested summary
                    // class, so the full logger type has to be named with its full path here and
                    // below.
                    info = new Cloud.Common.DB.ServerResultData.LoggerInfo();
                    rdgs = new List<LoggerReading>();
                    OnlyNewReadings = false;
                }

                [DataMember]
                public string SerialNum;

                /// <summary>
                /// This is the full ServerResultData.LoggerInfo. It is not the enclosing
                /// LoggerSummary.LoggerInfo, which the bare name would mean inside this class.
                /// </summary>
                [DataMember]
                public ServerResultData.LoggerInfo info;

                [DataMember]
                public List<LoggerReading> rdgs; //Readings from the database

                [DataMember]
                public bool AllRdgs;

                [DataMember]
                public bool OnlyNewReadings;
            }
        }

        /// <summary>
        /// Node in a tree of logger groups. LoggerGroups is a list of the same type, so a whole
        /// tree can travel as one object, and each node carries its own loggers and alarms.
        /// </summary>
        [DataContract]
        public class LoggerGroupInfo : Base
        {
            /// <summary>
            /// All three collections start empty, so a group built in code serializes with empty
            /// lists rather than nulls.
            /// </summary>
            public LoggerGroupInfo()
            {
                Loggers = new LoggerSummary();
                LoggerGroups = new List<LoggerGroupInfo>();
                Alarms = new List<LoggerGroupAlarmInfo>();
            }

            [DataMember]
            public uint? LoggerGroupId;

            [DataMember]
            public uint AccountId;

            [DataMember]
            public string Name;

            [DataMember]
            public string Description;

            [DataMember]
            public uint? ParentLoggerGroupId;

            [DataMember]
            public List<LoggerGroupAlarmInfo> Alarms;

            [DataMember]
            public List<LoggerGroupInfo> LoggerGroups;

            [DataMember]
            public LoggerSummary Loggers;
        }

        /// <summary>
        /// Links an alarm definition to a logger group: ids, enabled flag, interval, contact ids,
        /// logger-channel pair strings and its own AlarmDef copy.
        /// </summary>
        [DataContract]
        public class LoggerGroupAlarmInfo : Base
        {
            /// <summary>
            /// Empty arrays rather than nulls, so an instance built without data can be enumerated
            /// at once.
            /// </summary>
            public LoggerGroupAlarmInfo()
            {
                ContactIds = new int[] { };
                LoggerChannelPairs = new string[] { };
            }

            /// <summary>
            /// AlarmDef.DefId keeps the signed alarmDefId, while AlarmDefId holds its uint cast.
            /// For ids of zero or more the two are numerically equal.
            /// </summary>
            public LoggerGroupAlarmInfo(int id, int loggerGroupId, bool enabled, int interval, int[] contactIds, string[] loggerChannelPairs,
                int alarmDefId, Mod.Alarm.Types alarmType, int unitTypeGroup, Mod.Alarm.Triggers triggerType,
                double threshold, int thresholdUnits, Mod.Alarm.Qualifiers qualifier, double qualifierValue)
            {
                // These are unchecked casts, so a negative int wraps. For example, -1 becomes
                // 4294967295.
                Id = (uint)id;
                LoggerGroupId = (uint)loggerGroupId;
                AlarmDefId = (uint)alarmDefId;

                Enabled = enabled;
                Interval = (uint)interval;
                // Both arrays are stored by reference: later changes to the caller's arrays show
                // through here, and a null argument stays null and replaces nothing.
                ContactIds = contactIds;
                LoggerChannelPairs = loggerChannelPairs;

                // A definition built from raw values gets an empty description.
                AlarmDef = new AlarmDef(alarmDefId, alarmType, unitTypeGroup,
                    triggerType, threshold, thresholdUnits, qualifier, qualifierValue,
                    "");
            }

            public LoggerGroupAlarmInfo(int id, int loggerGroupId, bool enabled, int interval, int[] contactIds, string[] loggerChannelPairs,
                int alarmDefId, AlarmDef alarmDef)
            {
                Id = (uint)id;
                LoggerGroupId = (uint)loggerGroupId;
                AlarmDefId = (uint)alarmDefId;

                Enabled = enabled;
                Interval = (uint)interval;
                ContactIds = contactIds;
                LoggerChannelPairs = loggerChannelPairs;

                // The new AlarmDef takes alarmDefId rather than alarmDef.DefId, and it copies the
                // other values, so it does not share the caller's instance. A null alarmDef throws
                // here.
                AlarmDef = new AlarmDef(alarmDefId, alarmDef.AlarmType, alarmDef.UnitTypeGroup,
                    alarmDef.TriggerType, alarmDef.Threshold, alarmDef.ThresholdUnits, alarmDef.Qualifier, alarmDef.QualifierValue,
                    alarmDef.Description);
            }

            [DataMember]
            public uint Id;

            [DataMember]
            public uint LoggerGroupId;

            [DataMember]
            public uint AlarmDefId;

            [DataMember]
            public AlarmDef AlarmDef;

            [DataMember]
            public bool Enabled;

            [DataMember]
            public uint Interval;

            [DataMember]
            public int[] ContactIds;

            [DataMember]
            public string[] LoggerChannelPairs;
        }

        /// <summary>
        /// Row linking a group alarm to one alarm contact. The int constructor casts all three ids
        /// to uint in the same way as LoggerGroupAlarmInfo.
        /// </summary>
        public class LoggerGroupAlarmContactInfo : Base
        {
            public LoggerGroupAlarmContactInfo() { }

            public LoggerGroupAlarmContactInfo(int id, int loggerGroupAlarmId, int alarmContactId)
            {
                Id = (uint)id;
                LoggerGroupAlarmId = (uint)loggerGroupAlarmId;
                AlarmContactId = (uint)alarmContactId;
            }

            [DataMember]
            public uint Id;

            [DataMember]
            public uint LoggerGroupAlarmId;

            [DataMember]
            public uint AlarmContactId;
        }

        /// <summary>
        /// Top-level list of groups, each of which may hold nested groups of its own.
        /// </summary>
        [DataContract]
        public class LoggerGroupList : Base
        {
            public LoggerGroupList()
            {
                LoggerGroups = new List<LoggerGroupInfo>();
            }

            [DataMember]
            public List<LoggerGroupInfo> LoggerGroups;
        }

        /// <summary>
        /// One gap in a logger's readings: start and end times, the gap as a TimeSpan, a Duration
        /// text and the count of missing readings. The three typed properties are views over
        /// private strings sent under the wire names IntervalStarted, IntervalEnded and Difference.
        /// </summary>
        [DataContract]
        public class LoggerMissingReadingInfo : Base
        {
            [DataMember(Name = "IntervalStarted")]
            private string IntervalStartedFormatted;
            [IgnoreDataMember]
            public DateTime IntervalStarted
            {
                get
                {
                    // Convert.ToDateTime turns a null string into DateTime.MinValue rather than
                    // throwing. Any other text must parse in the current culture.
                    return Convert.ToDateTime(IntervalStartedFormatted);
                }
                set
                {
                    // The getter parses this string back with Convert.ToDateTime, so a value set
                    // here round-trips only as far as that parse reads the ToISOString output.
                    IntervalStartedFormatted = value.ToISOString();
                }
            }
            [DataMember(Name = "IntervalEnded")]
            private string IntervalEndedFormatted;

            [IgnoreDataMember]
            public DateTime IntervalEnded
            {
                get
                {
                    return Convert.ToDateTime(IntervalEndedFormatted);
                }
                set
                {
                    IntervalEndedFormatted = value.ToISOString();
                }
            }

            [DataMember(Name = "Difference")]
            private string DifferenceFormatted;
            [IgnoreDataMember]
            public TimeSpan Difference
            {
                get
                {
                    // This uses the XML duration form. For example, 90 minutes is sent as
                    // "PT1H30M".
                    return XmlConvert.ToTimeSpan(DifferenceFormatted);
                }
                set
                {
                    DifferenceFormatted = XmlConvert.ToString(value);
                }
            }

            /// <summary>
            /// Duration is free text kept apart from Difference. Nothing here derives one from the
            /// other.
            /// </summary>
            [DataMember]
            public string Duration { get; set; }

            [DataMember]
            public int MissingReadings { get; set; }
        }

        /// <summary>
        /// List of gaps for one request. It starts empty for instances built in code.
        /// </summary>
        [DataContract]
        public class LoggerMissingReadings : Base
        {
            public LoggerMissingReadings()
            {
                missingRdgs = new List<LoggerMissingReadingInfo>();
            }

            [DataMember]
            public List<LoggerMissingReadingInfo> missingRdgs;
        }

        /// <summary>
        /// One reading row: jsts, one ChannelValue per channel in cvs, and the row id.
        /// </summary>
        [DataContract]
        public class LoggerReading
        {
            public LoggerReading()
            {
                cvs = new List<ChannelValue>();
            }

            /// <summary>
            /// ChannelValue is a struct, so reading an element from cvs yields a copy. To change a
            /// field, read the element, change it and write the whole element back.
            /// </summary>
            [DataContract]
            public struct ChannelValue
            {
                [DataMember]
                public string ut; // underlying abbrv (EU/AU/OU)

                [DataMember]
                public bool en; // alarm status

                [DataContract]
                public struct UnitValue
                {
                    [DataMember]
                    public string ub; // unit abbrv

                    [DataMember]
                    public double val; // original value

                    [DataMember]
                    public double res; // converted value

                    [DataMember]
                    public int dp; // decimal places

                    public override string ToString()
                    {
                        // The format string is built with dp baked in. For example, dp 2 gives
                        // "{0:F2}", and 21.456 prints as "21.46". It formats val, not the
                        // converted res.
                        return string.Format($"{{0:F{dp}}}", val);
                    }
                }

                /// <summary>
                /// uvs is an array, so its UnitValue elements can be changed in place through the
                /// index, unlike the elements of the cvs list.
                /// </summary>
                [DataMember]
                public UnitValue[] uvs; // reading, dew point, wbulb
            }

            [DataMember]
            public long jsts; // timestamp
            [DataMember]
            public List<ChannelValue> cvs; // reading for each channel
            /// <summary>
            /// This is the reading's row id, needed for reprocessing when an average is added.
            /// </summary>
            [DataMember]
            public int id; // DbLogger Table: rdgId, needed for reprocessing when adding average
        }

        /// <summary>
        /// Flat list of full logger records, empty for instances built in code.
        /// </summary>
        [DataContract]
        public class LoggerList : Base
        {
            public LoggerList()
            {
                all = new List<LoggerInfo>();
            }

            [DataMember]
            public List<LoggerInfo> all;
        }

        /// <summary>
        /// List of logger-and-readings pairs. Each LoggerData starts with an empty logger record
        /// and an empty reading list.
        /// </summary>
        [DataContract]
        public class LoggerDataList : Base
        {
            public LoggerDataList()
            {
                lds = new List<LoggerData>();
            }

            [DataMember]
            public List<LoggerData> lds;

            [DataContract]
            public class LoggerData
            {
                public LoggerData()
                {
                    // LoggerDataList declares no nested LoggerInfo, so this name resolves to
                    // ServerResultData.LoggerInfo.
                    info = new LoggerInfo();
                    rdgs = new List<LoggerReading>();
                }

                [DataMember]
                public LoggerInfo info;

                [DataMember]
                public List<LoggerReading> rdgs;
            }
        }

        /// <summary>
        /// Its only constructor takes the logger record and stores the reference. allRdgs starts
        /// false and rdgs starts empty.
        /// </summary>
        [DataContract]
        public class LoggerReadingHistory : Base
        {
            public LoggerReadingHistory(LoggerInfo loggerInfo)
            {
                info = loggerInfo;
                rdgs = new List<LoggerReading>();
            }

            [DataMember]
            public bool allRdgs;

            [DataMember]
            public LoggerInfo info;

            [DataMember]
            public List<LoggerReading> rdgs;
        }

        /// <summary>
        /// Range and count of a logger's readings: jstsFirst, jstsLast and numReadings, all zero
        /// until filled.
        /// </summary>
        [DataContract]
        public class LoggerReadingCount : Base
        {
            [DataMember]
            public long jstsFirst;
            [DataMember]
            public long jstsLast;
            [DataMember]
            public int numReadings;
        }

        /// <summary>
        /// Carries the same three members as LoggerReadingCount under a separate type.
        /// </summary>
        public class LoggerReadingTimestampMinMaxAndCount : Base
        {
            [DataMember]
            public long jstsFirst;
            [DataMember]
            public long jstsLast;
            [DataMember]
            public int numReadings;
        }


        [DataContract]
        public class LoggerReadingDownload : Base
        {
            [DataMember]
            public string filename;

            [DataMember]
            public long started;
        }

        /// <summary>
        /// log and totalloglines are set independently; nothing here counts the lines in log.
        /// </summary>
        [DataContract]
        public class RelayLog : Base
        {
            [DataMember]
            public string log;

            [DataMember]
            public int totalloglines;
        }


        #region AspPassword

        /// <summary>
        /// Pairs a reset token with a UserInfo. Both are plain fields, null until assigned.
        /// </summary>
        [DataContract]
        public class PasswordReset : Base
        {
            [DataMember]
            public string token;

            [DataMember]
            public UserInfo UserInfo;
        }
        #endregion


        #region AspSuperscript

        /// <summary>
        /// Per-series summary: serial, reading count, newest and oldest tick values, and model and
        /// config bytes passed through as opaque arrays.
        /// </summary>
        [DataContract]
        public class DataDownloadSummarySeries : Base
        {
            [DataMember]
            public string SerialNum;

            [DataMember]
            public int NumReadings;

            [DataMember]
            public Int64 NewestTimestampTicks;

            [DataMember]
            public Int64 OldestTimestampTicks;

            [DataMember]
            public Byte[] ModelBytes;

            [DataMember]
            public Byte[] ConfigBytes;
        }

        [DataContract]
        public class DataDownloadSummary : Base
        {
            public DataDownloadSummary()
            {
                serieses = new List<DataDownloadSummarySeries>();
            }

            [DataMember]
            public List<DataDownloadSummarySeries> serieses;
        }

        /// <summary>
        /// One reading in a series: a tick value and two byte arrays that are not interpreted here.
        /// </summary>
        [DataContract]
        public class DataDownloadSeriesReading : Base
        {
            [DataMember]
            public Int64 TimestampTicks;

            [DataMember]
            public Byte[] Data;

            [DataMember]
            public Byte[] Statuses;
        }

        /// <summary>
        /// One full series: serial, model and config bytes, and its readings kept in list order.
        /// </summary>
        [DataContract]
        public class DataDownloadSeries : Base
        {
            public DataDownloadSeries()
            {
                Readings = new List<DataDownloadSeriesReading>();
            }

            [DataMember]
            public string SerialNum;

            [DataMember]
            public Byte[] ModelBytes;

            [DataMember]
            public Byte[] ConfigBytes;

            [DataMember]
            public List<DataDownloadSeriesReading> Readings;
        }

        /// <summary>
        /// A set of series. The list starts empty for instances built in code.
        /// </summary>
        [DataContract]
        public class DataDownload : Base
        {
            public DataDownload()
            {
                Serieses = new List<DataDownloadSeries>();
            }

            [DataMember]
            public List<DataDownloadSeries> Serieses;
        }
        #endregion


        #region Relay

        /// <summary>
        /// A logger seen by a relay, as listed in RelayInfo.AttachedLoggers. It does not derive
        /// from Base.
        /// </summary>
        [DataContract]
        public class AttachedLoggerInfo
        {
            [DataMember]
            public string SerialNum;

            [DataMember]
            public string Name;

            [DataMember]
            public string LoggerModel;

            [DataMember]
            public Mod.MiWiLoggerOwner Owner;

            [DataMember]
            public long Age;

            [DataMember]
            public bool HasClaimTasks;

            [DataMember]
            public int RSSI;

            [DataMember]
            public int Battery;
        }

        /// <summary>
        /// A log file name plus its last-updated time, sent as a formatted string under the wire
        /// name LastUpdated.
        /// </summary>
        [DataContract]
        public class LogFileInfo
        {
            [DataMember(Name = "LastUpdated")]
            private string LastUpdatedFormatted;
            [IgnoreDataMember]
            public DateTime LastUpdated
            {
                get
                {
                    return Convert.ToDateTime(LastUpdatedFormatted);
                }
                set
                {
                    LastUpdatedFormatted = value.ToISOString();
                }
            }

            [DataMember]
            public string Name { get; set; }
        }

        /// <summary>
        /// Relay record: identity, radio details, connection state from ping age, boot time and
        /// reboot schedule, logging switches, attached loggers, versions, tasks and time zone. The
        /// PingAgeSecs, LastBooted and RebootInterval setters keep Connected, LastBootedSecs,
        /// NextReboot and NextRebootSecs in step.
        /// </summary>
        [DataContract]
        public class RelayInfo : Base
        {
            private int _PingAgeSecs;
            /// <summary>
            /// Holds the typed boot time for the seconds calculation. The LastBooted getter does
            /// not read it, so only the setter keeps it current.
            /// </summary>
            private DateTime? _LastBooted;
            /// <summary>
            /// The field initializer applies only when RelayInfo is constructed in code.
            /// Deserialization skips constructors and initializers, so a received object has
            /// whatever interval was sent, or null.
            /// </summary>
            private RelayRebootInterval.RebootIntervals? _RebootInterval = RelayRebootInterval.RebootIntervals.BiWeekly;

            public RelayInfo()
            {
                // The conversion table and the empty lists exist only on instances built in code,
                // for the same reason.
                RelayRebootIntervalsConversion = RelayRebootInterval.RelayRebootIntervalsConversion;
                LogFiles = new List<LogFileInfo>();
                DebugOutFiles = new List<LogFileInfo>();
                AttachedLoggers = new List<AttachedLoggerInfo>();
            }

            [DataMember]
            public uint RelayId;

            [DataMember]
            public string SerialNum;

            [DataMember]
            public string Name;

            [DataMember]
            public string MacAddr;

            [DataMember]
            public int RfcChannel;

            [DataMember]
            public string RfcSerial;

            [DataMember]
            public string RfcRevision;

            [DataMember(Name = "RfcRelayTimeOffset")]
            private string RfcRelayTimeOffsetFormatted;
            [IgnoreDataMember]
            public TimeSpan? RfcRelayTimeOffset
            {
                get
                {
                    // The value travels in the invariant "c" form, for example "01:30:00" or
                    // "-00:05:00". A null string means no offset.
                    return RfcRelayTimeOffsetFormatted == null ? (TimeSpan?)null : TimeSpan.ParseExact(RfcRelayTimeOffsetFormatted, "c", null);
                }
                set
                {
                    RfcRelayTimeOffsetFormatted = value == null ? null : value.Value.ToString("c");
                }
            }

            /// <summary>
            /// A value assigned directly to Connected lasts only until PingAgeSecs is next set.
            /// </summary>
            [DataMember]
            public bool Connected;

            /// <summary>
            /// As a DataMember property, PingAgeSecs has its setter run on deserialization too.
            /// Members are filled in name order, so this runs after Connected is read and replaces
            /// it with a value computed from the received ping age.
            /// </summary>
            [DataMember]
            public int PingAgeSecs
            {
                get { return _PingAgeSecs; }
                set
                {
                    _PingAgeSecs = value;
                    // A relay counts as connected while its last ping is under 300 s old. For
                    // example, 299 gives true and 300 gives false.
                    Connected = _PingAgeSecs < (60 * 5);
                }
            }

            [DataMember(Name = "LastBooted")]
            private string LastBootedFormatted;
            /// <summary>
            /// Only the LastBooted setter fills this. It is left unchanged when LastBooted is set
            /// to null.
            /// </summary>
            [DataMember]
            public Double? LastBootedSecs;
            [IgnoreDataMember]
            public DateTime? LastBooted
            {
                get
                {
                    // The getter reads the formatted string, so a deserialized relay reports its
                    // boot time even though this setter never ran.
                    return LastBootedFormatted.ToNullableDateTime();
                }
                set
                {
                    _LastBooted = value;
                    // The formatted field must be written before setNextReboot runs, because
                    // setNextReboot reads LastBooted back through this string rather than from
                    // _LastBooted.
                    LastBootedFormatted = value == null ? null : value.ToUtcISOString();
                    if (_LastBooted.HasValue)
                    {
                        // Writes a diagnostic line to standard output on each non-null assignment.
                        Console.WriteLine("LastBooted: " + LastBooted.ToUtcISOString() + " UtcNow: " + DateTime.UtcNow.ToString("o"));
                        // This is the elapsed time since boot, measured at the moment of
                        // assignment, so it goes stale as the object ages.
                        LastBootedSecs = (DateTime.UtcNow - _LastBooted.Value).TotalSeconds;
                    }
                    setNextReboot();
                }
            }

            /// <summary>
            /// Because this is a DataMember property, deserialization runs its setter.
            /// setNextReboot then recomputes NextReboot and NextRebootSecs from the received
            /// LastBooted string and the receiving clock, replacing received values that come
            /// earlier in name order.
            /// </summary>
            [DataMember]
            public RelayRebootInterval.RebootIntervals? RebootInterval
            {
                get
                {
                    return _RebootInterval;
                }
                set
                {
                    _RebootInterval = value;
                    // Changing the interval recomputes NextReboot from the current LastBooted.
                    // Setting it to null clears NextReboot.
                    setNextReboot();
                }
            }

            [DataMember]
            public Dictionary<string, int> RelayRebootIntervalsConversion;

            [DataMember(Name = "NextReboot")]
            private string NextRebootFormatted;
            /// <summary>
            /// Seconds from the moment of calculation to the next reboot. It is a snapshot and does
            /// not change as time passes.
            /// </summary>
            [DataMember]
            public Double? NextRebootSecs;
            [IgnoreDataMember]
            public DateTime? NextReboot
            {
                get
                {
                    return NextRebootFormatted.ToNullableDateTime();
                }
                set
                {
                    NextRebootFormatted = value == null ? null : value.ToUtcISOString();
                }
            }

            /// <summary>
            /// When either input is null, only NextReboot is cleared; NextRebootSecs keeps its
            /// previous value.
            /// </summary>
            private void setNextReboot()
            {
                // Without both a boot time and an interval, there is no scheduled reboot.
                if (LastBooted == null || RebootInterval == null)
                {
                    NextReboot = null;
                }
                else
                {
                    switch (RebootInterval)
                    {
                        case RelayRebootInterval.RebootIntervals.Hourly:
                            NextReboot = LastBooted.Value.AddHours(1);
                            break;
                        case RelayRebootInterval.RebootIntervals.FourTimesADay:
                            NextReboot = LastBooted.Value.AddHours(6);
                            break;
                        case RelayRebootInterval.RebootIntervals.TwiceADay:
                            NextReboot = LastBooted.Value.AddHours(12);
                            break;
                        case RelayRebootInterval.RebootIntervals.Daily:
                            NextReboot = LastBooted.Value.AddDays(1);
                            break;
                        case RelayRebootInterval.RebootIntervals.BiWeekly:
                            // BiWeekly here means twice a week: 3.5 days. For example, a boot at
                            // Monday 00:00 gives a next reboot at Thursday 12:00.
                            NextReboot = LastBooted.Value.AddDays(7 / 2.0);
                            break;
                        case RelayRebootInterval.RebootIntervals.Weekly:
                            NextReboot = LastBooted.Value.AddDays(7);
                            break;
                        case RelayRebootInterval.RebootIntervals.BiMonthly:
                            // BiMonthly here means twice a month, approximated as 14 days.
                            NextReboot = LastBooted.Value.AddDays(2 * 7);
                            break;
                        default:
                            // Any interval not listed above falls back to one calendar month.
                            NextReboot = LastBooted.Value.AddMonths(1);
                            break;
                    }
                    if (NextReboot != null)
                    {
                        Console.WriteLine("NextReboot: " + NextReboot + " UtcNow: " + DateTime.UtcNow);
                        // This is negative when the reboot is already overdue.
                        NextRebootSecs = (NextReboot.Value - DateTime.UtcNow).TotalSeconds;
                    }
                }
            }

            /// <summary>
            /// WriteToLog, LogAttachedDevices and LogDebugOut are plain switches; nothing in this
            /// class acts on them.
            /// </summary>
            [DataMember]
            public bool WriteToLog;

            [DataMember]
            public List<LogFileInfo> LogFiles;

            [DataMember]
            public List<LogFileInfo> DebugOutFiles;

            [DataMember]
            public bool LogAttachedDevices;

            [DataMember]
            public bool LogDebugOut;

            [DataMember]
            public List<AttachedLoggerInfo> AttachedLoggers;

            [DataMember]
            public string Version;

            [DataMember]
            public string CurrentVersion;

            [DataMember]
            public int[] Tasks;

            [DataMember]
            public string TimeZone;
        }

        /// <summary>
        /// Id, name and description of a device type, as referenced from RelayTestActionTypeInfo.
        /// </summary>
        [DataContract]
        public class DeviceTypeInfo : Base
        {
            [DataMember]
            public uint DeviceTypeId;

            [DataMember]
            public string Name;

            [DataMember]
            public string Description;
        }

        /// <summary>
        /// A named relay test with its actions. Actions is declared as IEnumerable with no default,
        /// so it stays null until assigned.
        /// </summary>
        [DataContract]
        public class RelayTestInfo : Base
        {

            [DataMember]
            public uint RelayTestId;

            [DataMember]
            public string Name;

            [DataMember]
            public string Description;

            [DataMember]
            public IEnumerable<RelayTestActionInfo> Actions;
        }

        [DataContract]
        public class RelayTestList : Base
        {
            public RelayTestList()
            {
                rlyTests = new List<RelayTestInfo>();
            }

            [DataMember]
            public List<RelayTestInfo> rlyTests;
        }

        /// <summary>
        /// One step of a relay test: its action type, an optional Interval, a logger serial number
        /// and LoggerInfo, and an Argument string.
        /// </summary>
        [DataContract]
        public class RelayTestActionInfo : Base
        {
            [DataMember]
            public uint RelayTestActionId;

            [DataMember]
            public uint RelayTestId;

            [DataMember]
            public RelayTestActionTypeInfo RelayTestActionType;

            [DataMember]
            public TimeSpan? Interval;

            [DataMember]
            public string LoggerSerialNumber;

            /// <summary>
            /// Inside this class LoggerInfo resolves to ServerResultData.LoggerInfo, since no
            /// nested type of that name is declared here.
            /// </summary>
            [DataMember]
            public LoggerInfo Logger;

            [DataMember]
            public string Argument;
        }

        /// <summary>
        /// One run of a relay test on a relay. ActionResults is declared IEnumerable, but the
        /// constructor stores a List, so code that needs to add items must cast it or replace it.
        /// </summary>
        [DataContract]
        public class RelayTestRunInfo : Base
        {
            public RelayTestRunInfo()
            {
                ActionResults = new List<RelayTestActionResultInfo>();
            }

            [DataMember]
            public uint RelayTestRunId;

            [DataMember]
            public uint RelayId;

            [DataMember]
            public string RelaySerialNumber;

            [DataMember]
            public string RelayClaimKey;

            [DataMember]
            public RelayTestInfo RelayTest;

            [DataMember]
            public IEnumerable<RelayTestActionResultInfo> ActionResults;
        }

        [DataContract]
        public class RelayTestRunList : Base
        {
            public RelayTestRunList()
            {
                rlyTestRuns = new List<RelayTestRunInfo>();
            }

            [DataMember]
            public List<RelayTestRunInfo> rlyTestRuns;
        }

        /// <summary>
        /// Result of one action within a run: four free-form Arg strings, three optional times held
        /// as formatted strings, completion and relay-connection flags, and the gaps found. Setting
        /// both RelayTestRun here and the run's ActionResults forms a cycle, which
        /// DataContractSerializer handles only with object references preserved.
        /// </summary>
        [DataContract]
        public class RelayTestActionResultInfo : Base
        {
            public RelayTestActionResultInfo()
            {
                MissingReadings = new List<LoggerMissingReadingInfo>();
            }

            [DataMember]
            public uint RelayTestActionResultId;

            [DataMember]
            public RelayTestRunInfo RelayTestRun;

            [DataMember]
            public RelayTestActionInfo RelayTestAction;

            [DataMember]
            public string Arg1;

            [DataMember]
            public string Arg2;

            [DataMember]
            public string Arg3;

            [DataMember]
            public string Arg4;

            [DataMember(Name = "Processed")]
            private string ProcessedFormatted;
            [IgnoreDataMember]
            public DateTime? Processed
            {
                get
                {
                    return ProcessedFormatted.ToNullableDateTime();
                }
                set
                {
                    ProcessedFormatted = value == null ? null : value.ToUtcISOString();
                }
            }

            [DataMember(Name = "StatusStoppedBeingBusy")]
            private string StatusStoppedBeingBusyFormatted;
            [IgnoreDataMember]
            public DateTime? StatusStoppedBeingBusy
            {
                get
                {
                    return StatusStoppedBeingBusyFormatted.ToNullableDateTime();
                }
                set
                {
                    StatusStoppedBeingBusyFormatted = value == null ? null : value.ToUtcISOString();
                }
            }

            [DataMember(Name = "Finished")]
            private string FinishedFormatted;
            [IgnoreDataMember]
            public DateTime? Finished
            {
                get
                {
                    return FinishedFormatted.ToNullableDateTime();
                }
                set
                {
                    FinishedFormatted = value == null ? null : value.ToUtcISOString();
                }
            }

            [DataMember]
            public bool Completed;

            [DataMember]
            public bool RelayConnected;

            [DataMember]
            public List<LoggerMissingReadingInfo> MissingReadings;
        }

        /// <summary>
        /// Describes an action type: the device type it applies to, text fields, and an optional
        /// ExpectedLoggerState.
        /// </summary>
        [DataContract]
        public class RelayTestActionTypeInfo : Base
        {

            [DataMember]
            public uint RelayTestActionTypeId;

            [DataMember]
            public DeviceTypeInfo DeviceType;

            [DataMember]
            public string Name;

            [DataMember]
            public string Description;

            [DataMember]
            public string FailureIssues;

            [DataMember]
            public Mod.LoggerStates? ExpectedLoggerState;

            /// <summary>
            /// This field has no DataMember, so it is not serialized.
            /// </summary>
            public string ExpectedResult;
        }

        /// <summary>
        /// List of relay records, empty for instances built in code.
        /// </summary>
        [DataContract]
        public class ClaimedRelayList : Base
        {
            public ClaimedRelayList()
            {
                rlys = new List<RelayInfo>();
            }

            [DataMember]
            public List<RelayInfo> rlys;
        }

        /// <summary>
        /// List of relay tasks. Inside this class Task names the nested type below, not
        /// System.Threading.Tasks.Task imported at the top.
        /// </summary>
        [DataContract]
        public class RelayTaskList : Base
        {
            public RelayTaskList()
            {
                tasks = new List<Task>();
            }

            [DataContract]
            public class Task
            {
                /// <summary>
                /// Leaves Args null, so Args must be assigned before SafeArg or
                /// AttachedLoggerSerial is used, or both throw.
                /// </summary>
                public Task() { }

                /// <summary>
                /// With no extra arguments, params gives an empty array, so SafeArg still works on
                /// tasks built here.
                /// </summary>
                public Task(int id, Mod.RelayTaskStates taskState, Mod.RelayTaskTypes taskType, params string[] args)
                {
                    TaskId = id;
                    TaskState = taskState;
                    TaskType = taskType;
                    // Args keeps the caller's array, or the array built from the listed strings.
                    Args = args;
                }

                [DataMember]
                public int TaskId;

                [DataMember]
                public Mod.RelayTaskStates TaskState;

                [DataMember]
                public Mod.RelayTaskTypes TaskType;

                [DataMember]
                public string[] Args;

                [DataMember(Name = "StatusStoppedBeingBusy")]
                private string StatusStoppedBeingBusyFormatted;
                [IgnoreDataMember]
                public DateTime? StatusStoppedBeingBusy
                {
                    get
                    {
                        return StatusStoppedBeingBusyFormatted.ToNullableDateTime();
                    }
                    set
                    {
                        StatusStoppedBeingBusyFormatted = value == null ? null : value.ToUtcISOString();
                    }
                }

                [DataMember(Name = "Processed")]
                private string ProcessedFormatted;
                [IgnoreDataMember]
                public DateTime? Processed
                {
                    get
                    {
                        return ProcessedFormatted.ToNullableDateTime();
                    }
                    set
                    {
                        ProcessedFormatted = value == null ? null : value.ToUtcISOString();
                    }
                }

                public string AttachedLoggerSerial
                {
                    get
                    {
                        string loggerSerial = "";

                        if (TaskType == Mod.RelayTaskTypes.ClaimLogger ||
                            TaskType == Mod.RelayTaskTypes.ReleaseLogger ||
                            TaskType == Mod.RelayTaskTypes.RenameLogger ||
                            TaskType == Mod.RelayTaskTypes.StartLogger ||
                            TaskType == Mod.RelayTaskTypes.StopLogger)
                        {
                            // Only logger-directed task types carry the logger serial, as their
                            // first argument. Every other type yields "".
                            loggerSerial = SafeArg(0);
                        }

                        return loggerSerial;
                    }
                }

                /// <summary>
                /// idx must be zero or more: a negative index passes the length test and then
                /// throws on the array access. For example, with Args {"x"}, index 0 gives "x" and
                /// index 1 gives "".
                /// </summary>
                public string SafeArg(int idx)
                {
                    string result = "";

                    // An index past the end yields "" instead of throwing.
                    if (Args.Length > idx)
                    {
                        result = Args[idx];
                    }

                    return result;
                }
            }

            [DataMember]
            public List<Task> tasks;
        }
        #endregion

        #region AlarmHandling

        /// <summary>
        /// One alarm contact of an account: name, contact type, Address text and ContactId.
        /// </summary>
        [DataContract]
        public class AlarmContact : Base
        {
            [DataMember]
            public int AccountId;

            [DataMember]
            public string Name;

            [DataMember]
            public Mod.Alarm.ContactTypes ContactType;

            [DataMember]
            public string Address;

            [DataMember]
            public int ContactId;
        }

        [DataContract]
        public class AlarmContactList : Base
        {
            public AlarmContactList()
            {
                Contacts = new List<AlarmContact>();
            }

            [DataMember]
            public List<AlarmContact> Contacts;
        }

        /// <summary>
        /// Alarm definition values: type, unit type group as an int, trigger, threshold and its
        /// units, a qualifier with its value, and a description.
        /// </summary>
        [DataContract]
        public class AlarmDef : Base
        {
            public AlarmDef()
            {
            }

            /// <summary>
            /// Stores the nine arguments without checks or conversions.
            /// </summary>
            public AlarmDef(int defId, Mod.Alarm.Types alarmType, int unitTypeGroup,
                Mod.Alarm.Triggers triggerType, double threshold, int thresholdUnits, Mod.Alarm.Qualifiers qualifier, double qualifierValue,
                string description)
            {
                DefId = defId;

                AlarmType = alarmType;
                UnitTypeGroup = unitTypeGroup;
                TriggerType = triggerType;
                Threshold = threshold;
                ThresholdUnits = thresholdUnits;
                Qualifier = qualifier;
                QualifierValue = qualifierValue;
                Description = description;
            }

            [DataMember]
            public int DefId;

            [DataMember]
            public Mod.Alarm.Types AlarmType;

            [DataMember]
            public int UnitTypeGroup;

            [DataMember]
            public Mod.Alarm.Triggers TriggerType;

            [DataMember]
            public double Threshold;

            /// <summary>
            /// ThresholdUnits is an auto-property rather than a field. A DataMember on either
            /// produces the same element on the wire.
            /// </summary>
            [DataMember]
            public int ThresholdUnits { get; set; }

            [DataMember]
            public Mod.Alarm.Qualifiers Qualifier;

            [DataMember]
            public double QualifierValue;

            [DataMember]
            public string Description;
        }

        [DataContract]
        public class AlarmDefList : Base
        {
            public AlarmDefList()
            {
                Defs = new List<AlarmDef>();
            }

            [DataMember]
            public List<AlarmDef> Defs;
        }

        /// <summary>
        /// Alarm set on one logger, optionally on one channel: definition id, contact ids,
        /// jsmsTriggered, enabled flag and Interval. Unlike LoggerGroupAlarmInfo, its ids and
        /// Interval stay signed ints.
        /// </summary>
        [DataContract]
        public class LoggerAlarm : Base
        {
            /// <summary>
            /// Starts ContactIds as an empty array rather than null.
            /// </summary>
            public LoggerAlarm()
            {
                ContactIds = new int[] { };
            }

            [DataMember]
            public int Id;

            [DataMember]
            public int LoggerId;

            [DataMember]
            public int? Channel;

            [DataMember]
            public int AlarmDefId;

            [DataMember]
            public int[] ContactIds;

            [DataMember]
            public long jsmsTriggered;

            [DataMember]
            public bool Enabled;

            [DataMember]
            public int Interval;
        }

        /// <summary>
        /// List of logger alarms, empty for instances built in code.
        /// </summary>
        [DataContract]
        public class LoggerAlarmList : Base
        {
            public LoggerAlarmList()
            {
                Alarms = new List<LoggerAlarm>();
            }

            [DataMember]
            public List<LoggerAlarm> Alarms;
        }
        #endregion


        #region AspLogin

        /// <summary>
        /// Login data copied from UserAuth.Fields. There is no parameterless constructor, so code
        /// must supply the fields, while the serializer creates instances without one.
        /// </summary>
        [DataContract]
        public class AuthInfo : Base
        {
            public AuthInfo(UserAuth.Fields userAuthInfo)
            {
                Email = userAuthInfo.Email;
                PwdHash = userAuthInfo.PwdHash;
                AcctId = userAuthInfo.AcctId;
                UserId = userAuthInfo.UserId;
                // Flags is copied as a plain field here. Unlike UserInfo.Flags, no security level
                // is derived from it.
                Flags = userAuthInfo.Flags;
            }

            [DataMember]
            public string Email;

            [DataMember]
            public string PwdHash;

            [DataMember]
            public RecordId AcctId;

            [DataMember]
            public RecordId UserId;

            [DataMember]
            public Mod.UserFlags Flags;
        }
        #endregion
    }
}
