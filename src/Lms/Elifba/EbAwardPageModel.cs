/*
 * Declares a page model for the award page that adds nothing to its base page model.
 */
using Assets.Scripts.Common.Extensions;
using Lms.Elifba.DmHelpers;

namespace Lms.Elifba
{
    public class EbAwardPageModel : EbPageBaseModel
    {
       
    }
}
