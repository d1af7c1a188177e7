/*
 * Receives values from UI text fields, toggles and sliders and writes them into the brick
 * breaker's PlayerController and the BrickFormationCreator singleton, then calls GetBall on the
 * player. Text input is parsed with float.Parse and range-checked; out-of-range input briefly
 * shows a warning and resets the setting to a default. Only ChangeHealth and RegenerateBricks
 * rebuild the formation at once; the slider and toggle handlers change fields that take effect on
 * the next GenerateFormation.
 */
using System.Collections;
using UnityEngine;
using OBREVAN.BrickBreaker;
using UnityEngine.UI;

public class BB_TheEnd : MonoBehaviour
{
    public PlayerController _BB;
    public GameObject WarningText;
    string input;

    private void ShowWarning()
    {
        WarningText.SetActive(true);
        StartCoroutine(WarningCoroutine(1));
    }

    IEnumerator WarningCoroutine(float duration)
    {
        // This translate runs once, when the coroutine starts, nudging the text up by a single
        // frame's deltaTime rather than moving it over the wait.
        WarningText.transform.Translate(Vector3.up * Time.deltaTime);
        yield return new WaitForSeconds(duration);
        WarningText.SetActive(false);
    }
    public void ChangeMaxDistance(string value)
    {
        // float.Parse throws on text that is not a number, so only parsable input reaches the
        // range check.
        float result = float.Parse(value);
        // Check if between 0, 20
        if(result <= 20 && result >= 0)
        {
            Debug.Log(result);
            _BB.borderX = result;
        }
        else
        {
            ShowWarning();
            // An out-of-range distance such as 25 falls back to a borderX of 10.
            _BB.borderX = 10;
            _BB.GetBall();
        }
    }

    public void ChangeSmoothSpeed(string value)
    {
        float result = float.Parse(value);
        if(result <= 100 && result >= 0)
        {
            _BB.LerpSpeed = result;
        }
        else
        {
            ShowWarning();
            _BB.LerpSpeed = 10f;
            _BB.GetBall();
        }
    }
    public void ChangeHealth(string value)
    {
        float result = float.Parse(value);
        if(result >= 0)
        {
            // The cast truncates toward zero, so 2.7 becomes health 2, and 0 is accepted.
            BrickFormationCreator.Instance.brickHealth = (int)result;
            BrickFormationCreator.Instance.GenerateFormation();
        }
        else
        {
            ShowWarning();
            BrickFormationCreator.Instance.brickHealth = 1;
            BrickFormationCreator.Instance.GenerateFormation();
            _BB.GetBall();
        }
    }

    public void RegenerateBricks()
    {
        BrickFormationCreator.Instance.GenerateFormation();
        _BB.GetBall();
    }

    public void RandomizeValues(Toggle value)
    {
        BrickFormationCreator.Instance.randomValues = value.isOn;
        _BB.GetBall();
    }

    public void AlternatingRows(Slider value)
    {
        // Halving the slider value means a value of 1 shifts alternate rows by half a unit.
        BrickFormationCreator.Instance.rowDifference = value.value / 2;
        _BB.GetBall();
    }

    public void RowsCount(Slider value)
    {
        BrickFormationCreator.Instance.rows = (int)value.value;
        _BB.GetBall();
    }

    public void ColumnsCount(Slider value)
    {
        BrickFormationCreator.Instance.columns = (int)value.value;
        _BB.GetBall();
    }

    public void DistanceBetweenRows(Slider value)
    {
        BrickFormationCreator.Instance.yDistance = value.value;
        _BB.GetBall();
    }
}
