// Stand-in for I2 Localization's Localize component (NOT the real library): sets the Text on its object to its
// term's translation when it is enabled, and again whenever the language changes.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string Term;

        void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent += OnLocalize;
            OnLocalize();
        }

        void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }

        void OnLocalize()
        {
            GetComponent<Text>().text = LocalizationManager.GetTermTranslation(Term);
        }
    }
}
