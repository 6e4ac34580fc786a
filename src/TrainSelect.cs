/*
 * Drives the vehicle selection screen. The left and right buttons cycle through selectItems with
 * wraparound, keeping only the chosen item visible. Load hands itemIndex to TrainGame.Open and
 * then switches to the game view. ShowEndGame, called from TrainGame.GameOver, swaps the game view
 * for the end screen.
 */
using UnityEngine;

public class TrainSelect : MonoBehaviour
{
    public static TrainSelect Instance;

    public GameObject selectContainer;
    public GameObject gameContainer;
    public GameObject endGameContainer;
    public GameObject select3dContainer;

    public int itemIndex;
    public GameObject[] selectItems;

    private int maxIndex;
    private int prevIndex;

    void Awake()
    {
        Instance = this;

        // selectItems must not be empty; index 0 starts visible, matching the default itemIndex.
        maxIndex = selectItems.Length - 1;
        selectItems[0].SetActive(true);
    }

    void Start()
    {
        ShowSelect();
    }

    //Event on Button
    public void SwitchLeft()
    {
        prevIndex = itemIndex;

        if (itemIndex == 0)
        {
            itemIndex = maxIndex;
        }
        else
        {
            itemIndex--;
        }

        selectItems[prevIndex].SetActive(false);
        selectItems[itemIndex].SetActive(true);
    }

    //Event on Button
    public void SwitchRight()
    {
        prevIndex = itemIndex;

        if (itemIndex == maxIndex)
        {
            itemIndex = 0;
        }
        else
        {
            itemIndex++;
        }

        selectItems[prevIndex].SetActive(false);
        selectItems[itemIndex].SetActive(true);
    }

    //Open
    public void ShowSelect()
    {
        selectContainer.SetActive(true);
        gameContainer.SetActive(false);
        endGameContainer.SetActive(false);
    }

    //Event on Button
    public void CloseSelect()
    {
        selectContainer.SetActive(false);
        gameContainer.SetActive(true);
    }

    //Event on Button
    public void CloseSelect3D()
    {
        select3dContainer.SetActive(false);
    }

    //Open
    public void ShowEndGame()
    {
        gameContainer.SetActive(false);
        endGameContainer.SetActive(true);
    }

    //Event on Button
    public void Load()
    {
        TrainGame.Instance.Open(itemIndex);
        CloseSelect();
        CloseSelect3D();
    }
}
