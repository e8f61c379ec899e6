/*
 * Segment kind: Line, Sprite or Text.
 */
namespace Lms.Elifba {
    public enum EbSegmentType{
        Line,Sprite,Text
    }
}
