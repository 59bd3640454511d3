/// <summary>
/// Contract for objects that can be told to let go through Release.
/// </summary>
internal interface IReleasable
{
    void Release();
}
