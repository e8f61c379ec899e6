
/*
 * A plain data holder for a group name, a key, a selected flag string and a value, with no
 * behaviour.
 */
namespace MelvaTor.Com.Models.ViewModels.AppViewModels.Nv
{
    public class NvKeyValue
    {
        public string GroupName { get; set; }
        public string Key { get; set; }
        public string Selected { get; set; }
        public string Value { get; set; }
    }
}
