/*
 * Lets a type build an annotation from a given list of readings.
 */
namespace VelleNix
{
    interface IAnnotation
    {
        void CreateAnnotation(ReadingList readings);
    }
}
