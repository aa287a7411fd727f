/*
 * Drives the main menu, where Start shows the continue button when the "FL" pref is above zero and
 * asks once for a rating. New game, quit and rate all share one confirmation panel. QuestionPopup
 * stores an id for the open question, and QuestYes uses that id to load, quit or open the store
 * page.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;


public class MenuController : MonoBehaviour
{
    private Animator anim;
    public GameObject menuLayer, continueBtn, questLayer;
    public Image loadingImage;
    public Text questText;
    /// <summary>
    /// Which question is open: 0 is new game, which wipes prefs, 1 is quit and 2 is rate;
    /// QuestionPopup sets it and QuestYes reads it.
    /// </summary>
    private int idQ;

    private void Start()
    {
        anim = GetComponent<Animator>();
        if (PlayerPrefs.GetInt("FL") > 0)
        {
            continueBtn.SetActive(true);
            // "FU" is set to 1 before the popup opens, so the rating request appears only on the
            // first launch that finds a save.
            if (PlayerPrefs.GetInt("FU") == 0)
            {
                PlayerPrefs.SetInt("FU", 1);
                QuestionPopup("Rate the game if you like it!", 2);
            }
        }
    }

    public void QuestionPopup(string text, int id)
    {
        idQ = id;
        questLayer.SetActive(true);
        menuLayer.SetActive(false);
        questText.text = text;
    }

    public void QuestNo()
    {
        questLayer.SetActive(false);
        menuLayer.SetActive(true);
    }

    public void QuestYes()
    {
        if (idQ == 0)
        {
            StartCoroutine(Loader(true));
        }
        if (idQ == 1)
        {
            Application.Quit();
        }
        if (idQ == 2)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.ralnorix.raftsurvival&al");
            // After the store page opens, the panel closes and the menu returns, just as with No.
            QuestNo();
        }
    }

    public void OnNewGame()
    {
        // With saved progress, a new game asks first, because confirming deletes every pref.
        if (PlayerPrefs.GetInt("FL") > 0)
        {
            QuestionPopup("Are you sure you want to start a new game?", 0);
        }
        else
        {
            StartCoroutine(Loader(false));
        }
    }

    public void OnQuit()
    {
        QuestionPopup("Are you sure you want to leave the game?", 1);
    }

    public void OnContinueGame()
    {
        StartCoroutine(Loader(false));
    }

    IEnumerator Loader(bool delete)
    {
        loadingImage.enabled = true;
        anim.SetTrigger("Load");
        if (delete)
        {
            PlayerPrefs.DeleteAll();
        }
        // The 0.6 second wait lets the "Load" animation play before the scene switches.
        yield return new WaitForSeconds(0.6f);
        SceneManager.LoadScene("Game");
    }
}
