/*
 * Keeps one persistent loading screen that wraps scene changes in a grow-and-shrink animation of a
 * background panel. The first instance survives scene loads and later copies destroy themselves.
 * Its Start loads MainMenu, and other code calls LoadScene through Instance.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Scenes
{
    public class LevelManager : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _loaderCanvas;
        [SerializeField] private GameObject _background;
        [SerializeField] private GameObject _content;
        public static LevelManager Instance
        {
            get;
            private set;
        }
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(this.gameObject);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
        private async void Start()
        {
            CardsManager.Init();
            // Short pause after card setup before the first load; startLoading skips resetting the
            // background scale to zero.
            await Task.Delay(100);
            this.LoadScene("MainMenu", startLoading: true);
        }
        /// <summary>
        /// Being async void, callers cannot await it or learn when the transition ends.
        /// </summary>
        public async void LoadScene(string sceneName, bool startLoading  = false)
        {
            _loaderCanvas.gameObject.SetActive(true);
            if (!startLoading)
            {
                _background.transform.localScale = Vector3.zero;
                _background.SetActive(true);
            }
            AsyncOperation scene = SceneManager.LoadSceneAsync(sceneName);
            // Holds the new scene back so it only switches after the growing animation and the
            // load both finish.
            scene.allowSceneActivation = false;
            LeanTween.scale(_background, Vector3.one, 0.5f).setEase(LeanTweenType.easeInOutCirc).setOnComplete(async () =>
            {
                _content.SetActive(true);
                do
                {
                    await Task.Delay(100);
                    Debug.Log($"[Progress] {scene.progress}");
                } while (scene.progress < 0.9f);
                scene.allowSceneActivation = true;
                _content.SetActive(false);
                LeanTween.scale(_background, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutCirc).setOnComplete(() =>
                {
                    _loaderCanvas.gameObject.SetActive(false);
                    _background.SetActive(false);
                });
            });
        }
    }
}
