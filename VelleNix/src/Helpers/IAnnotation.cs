/*
 * Contract for building annotations from a supplied reading list.
 */
namespace VelleNix.Helpers
{
    internal interface IAnnotation
    {
        void CreateAnnotation(ReadingList readings);
    }
}
