/*
 * Defines the encrypted user authentication string and its decoded fields, the mapping from login
 * validation outcomes to CloudResult codes, a credentials holder, and a small XML reader. Create
 * packs six values into one string with Cryptor.EncryptMulti, and Parse decrypts it and rebuilds
 * Fields by position, so both must keep the same part order. ResultTranslator reads the attribute
 * placed on each ValidationResults member through reflection. XmlHelper keeps one loaded document,
 * and Load must run before any query that starts from the document root.
 */
using PRIRONOR.Cloud.Common.DB;
using PRIRONOR.Cloud.Common.DB.ModelDefs;
using System;
using System.Reflection;
using System.Web;
using System.Xml;

namespace PRIRONOR.Cloud.Common
{
	public class UserAuth
	{
		/// <summary>
		/// Each member carries the CloudResult it maps to, and ResultTranslator.Get reads that
		/// mapping, so a member added without the attribute translates to CloudResult.Unknown.
		/// </summary>
		public enum ValidationResults
		{
			[ResultTranslator(CloudResult.Unknown)]
			Unknown,
			[ResultTranslator(CloudResult.BadUserAuth)]
			BadData,
			[ResultTranslator(CloudResult.EntityNotFound)]
			NoUser,
			[ResultTranslator(CloudResult.AuthenticationFailed)]
			BadPassword,
			[ResultTranslator(CloudResult.AccountInactive)]
			AcctInactive,
			[ResultTranslator(CloudResult.UserAlreadyExistsUnverified)]
			UserUnverified,
			[ResultTranslator(CloudResult.EntityInactive)]
			UserInactive,
			[ResultTranslator(CloudResult.UserPasswordResetRequiredButNotInitiated)]
			RequiresPasswordReset,
			[ResultTranslator(CloudResult.UserPasswordResetInProcess)]
			InPasswordReset,
			[ResultTranslator(CloudResult.Success)]
			Valid,
			[ResultTranslator(CloudResult.OperationAborted)]
			Aborted,
			[ResultTranslator(CloudResult.IncompatibleClientVersion)]
			IncompatibleClientVersion,
		};
		public class Fields
		{
			public string Email;
			public string PwdHash;
			public RecordId AcctId;
			public RecordId UserId;
			public UserFlags Flags;
			public Fields(string email, string pwdhash, RecordId acctid, RecordId userid, UserFlags flags)
			{
				Email = email;
				PwdHash = pwdhash;
				AcctId = acctid;
				UserId = userid;
				Flags = flags;
			}

			public Fields(DB.ServerResultData.AuthInfo authInfo)
			{
				Email = authInfo.Email;
				PwdHash = authInfo.PwdHash;
				AcctId = authInfo.AcctId;
				UserId = authInfo.UserId;
				Flags = authInfo.Flags;
			}
		}
		[AttributeUsage(AttributeTargets.Field)]
		public class ResultTranslator : Attribute
		{
			private CloudResult _cr;
			public ResultTranslator(CloudResult cr)
			{
				_cr = cr;
			}
			/// <summary>
			/// Finds the enum member whose name equals enm.ToString() and returns the code on its
			/// attribute; for example (ValidationResults)99 prints as "99", no member has that
			/// name, and the result is CloudResult.Unknown, as it is for null input or a member
			/// without the attribute.
			/// </summary>
			public static CloudResult Get(object enm)
			{
				if (enm != null)
				{
					return _testMemberZero(enm.GetType().GetMember(enm.ToString()));
				}
				return CloudResult.Unknown;
			}
			private static CloudResult _testMemberZero(MemberInfo[] mi)
			{
				if (mi != null && mi.Length > 0)
				{
					// Only the first matching member is checked.
					var q = mi[0].GetCustomAttribute(typeof(ResultTranslator));
					if (q is ResultTranslator attr)
					{
						return attr._cr;
					}
				}
				return CloudResult.Unknown;
			}
		}
		public static string Create(string email, string pwdhash, int aid, int uid, UserFlags uf)
		{
			// Slot 0 holds a Cryptor.Randstr() value that Parse skips; slots 1 to 5 must stay
			// email, hash, account id, user id, flags, since Parse reads them by those indexes,
			// and the flags go out as their enum name text.
			return Cryptor.EncryptMulti(new string[] { Cryptor.Randstr(), email, pwdhash, aid.ToString(), uid.ToString(), uf.ToString() });
		}
		public static bool Parse(string authstr, out Fields fields)
		{
			fields = null;
			string[] authparts = Cryptor.DecryptMulti(authstr);
			// Any part count other than six leaves fields null and returns false, while a flags
			// part that is not a UserFlags name makes Enum.Parse throw instead of returning false.
			if (authparts.Length == 6)
			{
				fields = new Fields(authparts[1], authparts[2], new RecordId(authparts[3]), new RecordId(authparts[4]), (UserFlags)Enum.Parse(typeof(UserFlags), authparts[5]));
			}
			return fields != null;
		}
	}
	public class UserCredentials
	{
		public string Email { get; private set; }
		public string Password { get; private set; }
		public UserCredentials(string email, string password)
		{
			Email = email;
			Password = password;
		}
	}
	public class XmlHelper
	{
		private XmlDocument _xdoc;
		public XmlHelper() { }
		public void Load(string xmlstr)
		{
			_xdoc = new XmlDocument();
			_xdoc.LoadXml(xmlstr);
		}
		public string GetNodeInnerText(string xpath)
		{
			// Uses the root element of the document stored by Load.
			return GetNodeInnerText(_xdoc.DocumentElement, xpath);
		}
		public string GetNodeInnerText(XmlNode node, string xpath)
		{
			// A missing node (SelectSingleNode returns null, so InnerText throws) and an invalid
			// xpath are both caught, so the caller gets an empty string in either case, the same
			// as for an empty node.
			string s = "";
			try
			{
				s = node.SelectSingleNode(xpath).InnerText;
			}
			catch
			{
				// Get something unexpected?  No sweat, leave default above
			}
			return s;
		}
		public XmlNodeList GetRows()
		{
			// Note that the xpath requirements are hard-coded, but will suffice for current implementation.
			// This is the standard XML format (whether you're talking a server.xml or a device.xml)
			return SelectNodes("/" + _xdoc.DocumentElement.Name + "/Rows/Row");
		}
		public XmlNode GetFirstRow()
		{
			var rows = GetRows();
			// Gives null when the document has no rows.
			return rows.Count > 0 ? rows[0] : null;
		}
		public string GetFirstRowResult()
		{
			return GetFirstRow().SafeInnerText("result");
		}
		public XmlNode SelectSingleNode(string xpath)
		{
			XmlNode node = null;
			try
			{
				// Relative xpaths resolve against the root element, and an invalid xpath yields
				// null instead of an exception.
				node = _xdoc.DocumentElement.SelectSingleNode(xpath);
			}
			catch
			{
			}
			return node;
		}
		public XmlNodeList SelectNodes(string xpath)
		{
			XmlNodeList nl = null;
			try
			{
				nl = _xdoc.DocumentElement.SelectNodes(xpath);
			}
			catch
			{
			}
			return nl;
		}
	}
}
