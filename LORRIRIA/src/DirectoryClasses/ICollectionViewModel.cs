namespace LORRIRIA.DirectoryClasses
{
	/// <summary>
	/// A tree node that shows a report collection (a collection file, or a collection in the
	/// database or its recycle bin). Nothing calls a member through it.
	/// </summary>
	public interface ICollectionViewModel
	{
	}
}
