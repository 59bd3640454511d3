/*
 * Where to save: nowhere, the database, or a file, as fixed values.
 */
namespace LORRIRIA
{
	public enum SaveDecision
	{
		NoSave = 0,
		SaveToDB = 1,
		SaveToFile = 2
	}
}
