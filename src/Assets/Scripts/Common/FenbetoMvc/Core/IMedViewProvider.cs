using System.Collections.Generic;

namespace Assets.Scripts.Common.FenbetoMvc.Core
{
    public interface IMedViewProvider
    {
        List<IMedView> GetMedViews();
        List<IMedView> GetMedPrefabs();
    }
}
