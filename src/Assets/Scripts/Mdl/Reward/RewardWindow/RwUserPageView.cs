/*
 * One user's page in the reward window. It shows that user's total Info and Skill coins prefixed
 * with "+", their name, and their selected character icon. It also passes the user's registration
 * holder to the list manager. A page starts without data unless RewardWindowView fills it
 * directly. PageDidShow then creates cookies for userId and calls InitPage.
 */
using App.Dm;
using Assets.Scripts.Mdl.Reward.RewardWindow.RewardListObjects;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.userPanel;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Reward.RewardWindow
{
    public class RwUserPageView : MonoBehaviour
    {
        public Text                     skillCountLabel;
        public Text                     infoCountLabel;
        public Text                     userNameLabel;
        public AlcSwUPIconSelectView    userIconView;
        public RewardWindowListManager  listManager;
        private global::App.Dm.AlcCookies dm;

        public string                   userId;

        // Start is called before the first frame update
        void Start()
        {
        }

        public void InitPage(global::App.Dm.AlcCookies dm)
        {
            // Storing dm marks the page as filled, so later PageDidShow calls skip loading.
            this.dm = dm;
            var data = dm.GetData<RegModelHolder>();
            // A user with no common reward gets an empty RewardEntity, so the count reads below
            // always have an object to call.
            if (data.commonReward == null)
            {
                data.commonReward = new global::RewardDm.RewardEntity();
            }

            // Counts are shown with a leading plus, so 12 becomes "+12".
            var infoStr = "+" + data.commonReward.GetCointCount(global::RewardDm.CoinType.Info).ToString();
            var skillStr = "+" + data.commonReward.GetCointCount(global::RewardDm.CoinType.Skill).ToString();
            
            skillCountLabel.text = skillStr;
            infoCountLabel.text = infoStr;
            // The list manager gets the same cookies and registration holder, so the group list
            // belongs to this user.
            listManager.InitManager(dm, data);

            var userData = dm.GetData<UserCookieDm>();
            userNameLabel.text = userData.userName;
            userIconView.SetIcon(userData.selectedCharacter);
        }

        public void PageDidShow()
        {
            // The null check makes this lazy load happen once per page, the first time it is
            // shown.
            if (dm == null)
            {
                var cookies = global::App.Dm.CookieHelper.Create(userId);
                InitPage(cookies);
            }
        }

        public void PageWillShow()
        {
        }
    }
}
