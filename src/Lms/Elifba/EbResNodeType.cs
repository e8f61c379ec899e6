/*
 * Resource node kind: Atlas or Spread.
 */
namespace Lms.Elifba {
    public enum EbResNodeType{
        Atlas,Spread

    }
}
