/*
 * Login form drawn with Unity's immediate-mode GUI. Pressing the button hides the form, shows a
 * loader and tries to log in. A failed login registers an account with the same credentials, and a
 * successful registration logs in again. Success moves to the default state after two seconds,
 * while a failed registration removes the loader after two seconds and shows the form again.
 */
using System.Collections;
using UnityEngine;

public class LogInGUI : MonoBehaviour
{
    public GameObject loaderPrefab;
    private GameObject loaderGameObject;
    private LoaderIcon loaderScript;
    private bool disable;

    private string email = "tester@mail.example";

    private string password = "<password>";
    private string status = "status";

    private void OnGUI()
    {
        // OnGUI runs on every GUI event, so once disable is set no control is drawn from the next
        // event on.
        if (!disable)
        {
            float buttonWidth = 300;
            float buttonHeight = 40;

            float offset = 50;
            float space = 50;

            int maxLenght = 50;

            // Controls are centred horizontally and stacked 50 units apart from y 50: field,
            // password, button and status sit at 50, 100, 150 and 200.
            email = GUI.TextField(new Rect(Screen.width / 2 - buttonWidth / 2, offset, buttonWidth, buttonHeight), email, maxLenght);
            // "*"[0] is the char '*' used to mask the password.
            password = GUI.PasswordField(new Rect(Screen.width / 2 - buttonWidth / 2, offset + space, buttonWidth, buttonHeight), password, "*"[0], maxLenght);
            if (GUI.Button(new Rect(Screen.width / 2 - buttonWidth / 2, offset + space * 2.0f, buttonWidth, buttonHeight), "Log in / Register"))
            {
                buttonLoginLogin();
            }

            GUI.TextArea(new Rect(Screen.width / 2 - buttonWidth / 2, offset + space * 3.0f, buttonWidth, buttonHeight), status, maxLenght);
        }
    }

    private void buttonLoginLogin()
    {
        // Set first so the form, and with it the button, is gone while the requests are in flight.
        disable = true;

        loaderGameObject = Instantiate(loaderPrefab, new Vector3(0.0f, 0.0f, -10.0f), Quaternion.identity) as GameObject;
        loaderScript = loaderGameObject.GetComponent<LoaderIcon>();
        loaderScript.SetFeedbackText("Contacting server...", false);
        GlobalUIController.playSoundEffect();

        // Try login with entered credentials
        MessageCreator._LogIn(new DelegateResult(LogInReply), email, password);

        status = "Send log in message";
        Debug.Log("Send log in message");
    }

    private void LogInReply(string error)
    {
        if (error == null)
        {
            loaderScript.SetFeedbackText("Login successful", false);
            Debug.Log("Change state");
            ProceedToMainMenu();
        }
        else
        {
            Debug.Log("Log in failed: " + error);

            // Any login error leads to this registration attempt, not only an unknown account.
            MessageCreator._Register(new DelegateRegisterResult(RegisterReply), email, password);
        }
    }

    private void RegisterReply(string error, string account)
    {
        if (error == null)
        {
            loaderScript.SetFeedbackText("New account created: " + account, false);
            Debug.Log("New account created");
            MessageCreator._LogIn(new DelegateResult(LogInReply), email, password);
        }
        else
        {
            // Any registration error is shown as a wrong password.
            loaderScript.SetFeedbackText("Login failed - wrong password", false);
            Debug.Log("Wrong password: " + error);
            LoginFailed();
        }
    }

    private void LoginFailed()
    {
        StartCoroutine(DelayRemoveLoader());
    }

    private IEnumerator DelayRemoveLoader()
    {
        yield return new WaitForSeconds(2f);

        // Cleared before the loader is destroyed, and disable is reset last so the form reappears
        // only once the loader is gone.
        loaderScript = null;
        Destroy(loaderGameObject);

        disable = false;
    }

    private void ProceedToMainMenu()
    {
        StartCoroutine(DelayStateChange());
    }

    private IEnumerator DelayStateChange()
    {
        yield return new WaitForSeconds(2f);
        // The success message stays on screen for these two seconds before the state changes.
        StateMachine.Trigger(SM_EVENTS.Default);
    }
}
