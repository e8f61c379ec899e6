/*
 * Holds an image name and a position for one postit item. The constructor leaves id unset.
 */
namespace Lms.Elifba
{
    public class EbPostitItemVM
    {
        public string id;
        public string imgName;
        public int index;
        
        public EbPostitItemVM(string imgName,int _index)
        {
            this.imgName = imgName;
            this.index = _index;
        }    
    }
}
