/*
 * Sends a form POST through WWW on a coroutine run by the given MonoBehaviour. When it finishes,
 * the success callback gets the response text or the failure callback gets the error string.
 * Either callback may be null and is then skipped.
 */
using UnityEngine;
using System.Collections;
using Parse;

public class ServerConnection
{
    public delegate void PostCompleteDelegate(string result);

    public delegate void PostErrorDelegate(string error);

    private MonoBehaviour context;

    public ServerConnection(MonoBehaviour context)
    {
        this.context = context;
    }

    public void SendPost(string url, WWWForm form, PostCompleteDelegate completeListener = null,
        PostErrorDelegate failedListener = null)
    {
        // The coroutine belongs to context, so no callback runs if that object is destroyed or
        // deactivated before the request ends.
        context.StartCoroutine(SendPostCorout(url, form, completeListener, failedListener));
    }

    private IEnumerator SendPostCorout(string url, WWWForm form, PostCompleteDelegate completeListener = null,
        PostErrorDelegate failedListener = null)
    {
        var w = new WWW(url, form);
#pragma warning disable 618
        // Yielding the WWW resumes the coroutine once the request has finished.
        yield return w;
#pragma warning restore 618
        if (w.error == null)
        {
            if (completeListener != null)
                completeListener(w.text);
        }
        else
        {
            if (failedListener != null)
                failedListener(w.error);
        }
    }

}
