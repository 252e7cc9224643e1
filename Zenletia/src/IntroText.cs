/*
 * Types two localized intro paragraphs into a label one character at a time, as a coroutine the
 * caller yields on; a skip click sets a flag that stops the typing, and Hide turns the object off
 * afterwards.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;

public class IntroText : MonoBehaviour
{
    public UILabel textLabel;

    bool skipped;

    public IEnumerator PlayIntroText()
    {
        gameObject.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        string [] msg = new string[2] {ScriptLocalization.Get("Text.Intro.Text.1"),
                                       ScriptLocalization.Get("Text.Intro.Text.2")};
        foreach (string m in msg)
        {
            foreach (char c in m)
            {
                if (skipped) 
                {
                    yield break;
                }

                textLabel.text += c;
                // Spaces are appended with no delay, so only visible characters pace the typing.
                if (c != ' ') 
                {
                    yield return new WaitForSeconds(0.02f);
                }
            }

            textLabel.text += "\n\n";
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(0.5f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnClickSkip()
    {
        skipped = true;
    }
}
