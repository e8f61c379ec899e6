/*
 * Declares NamazXmlConvert, a class with no fields or methods.
 */
namespace Assets.Scripts.Mdl.Lms.Namaz.NamazModel.Convert {
    public class NamazXmlConvert {
    }
}
