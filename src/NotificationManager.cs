using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Survival.Core;

namespace Survival
{
    /// <summary>
    /// Singleton for the short pop-ups: items gained, exp gained and the target that was hit. Each
    /// hides again after showTime seconds of realtime, so it also works while a panel freezes time.
    /// </summary>
    public class NotificationManager : MonoBehaviour
    {
        private static NotificationManager instance;
        public static NotificationManager Instance { get { return instance; } }

        public float showTime = 2;

        [Header("Item")]
        public GameObject itemPanel;
        public Image itemImage;
        public Text itemText;

        [Header("Exp")]
        public Text xpText;

        [Header("Target")]
        public GameObject targetPanel;
        public Text targetName;
        public Image targetImage;
        public Image targetHpBar;

        Coroutine itemHide;
        Coroutine xpHide;
        Coroutine targetHide;

        void Awake()
        {
            instance = this;
        }

        public void ItemNotification(ItemType type, int count)
        {
            itemImage.sprite = ItemManager.Instance.GetItemInfo(type).sprite;
            itemText.text = "+" + count;
            itemHide = Show(itemPanel, itemHide);
        }

        /// <summary>
        /// Player.GainExp only notifies, so the exp reaches the player here.
        /// </summary>
        public void XpNotification(int exp)
        {
            xpText.text = "+" + exp + " xp";
            xpHide = Show(xpText.gameObject, xpHide);
            GameManager.Instance.player.SetExp(exp);
        }

        public void ShowTaskNot()
        {
            GUIManager.Instance.TaskNotification();
        }

        public void ShowDescription(IWorldObject o)
        {
            targetName.text = o.GetName();
            targetImage.sprite = o.GetSprite();
            targetHpBar.fillAmount = o.GetHp();
            targetHide = Show(targetPanel, targetHide);
        }

        /// <summary>
        /// Melee hits only send the hp, so this also brings the target panel back up.
        /// </summary>
        public void ChangeHpValue(float v)
        {
            targetHpBar.fillAmount = v;
            targetHide = Show(targetPanel, targetHide);
        }

        /// <summary>
        /// Shows the object and restarts its hide timer.
        /// </summary>
        Coroutine Show(GameObject panel, Coroutine hide)
        {
            if (hide != null)
            {
                StopCoroutine(hide);
            }
            panel.SetActive(true);
            return StartCoroutine(IHide(panel));
        }

        IEnumerator IHide(GameObject panel)
        {
            yield return new WaitForSecondsRealtime(showTime);
            panel.SetActive(false);
        }
    }
}
