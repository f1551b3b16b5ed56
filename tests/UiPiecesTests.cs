/*
 * Exercises single UI components on bare GameObjects and drives time with EngineHost.RunFor and
 * RunFrames. The popup and fading canvas tests check delayed animations before, during and after
 * they run. The last test checks that each setter writes the property it names.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiPiecesTests
{
    [Fact]
    public void PopupOpensWithBounceAndClosesAfterItsDelay()
    {
        TestHost.Fresh();
        GameObject popup = new GameObject("popup");
        popup.AddComponent<RectTransform>();
        Image img = popup.AddComponent<Image>();
        popup.AddComponent<NewGUITransformControl>();
        popup.AddComponent<NewGUIImageControl>();
        ImagePopupControl control = popup.AddComponent<ImagePopupControl>();
        img.color = new Color(1, 1, 1, 0);
        EngineHost.RunFrames(1);

        // With the 0.5 s delay, the image is still transparent at 0.4 s.
        control.OpenPopup(0.5f, true);
        EngineHost.RunFor(0.4f);
        Assert.Equal(0f, img.color.a);
        EngineHost.RunFor(0.15f);
        // Game time is frozen for the 36 sampled frames. The opening is still expected to peak
        // above scale 1.01 and settle at scale 1 with full opacity.
        Time.timeScale = 0;
        float most = 0;
        for (int i = 0; i < 36; i++)
        {
            EngineHost.RunFrames(1);
            most = Math.Max(most, popup.transform.localScale.x);
        }
        Time.timeScale = 1;
        Assert.True(most > 1.01f, "the elastic open overshoots");
        Assert.Equal(1f, popup.transform.localScale.x, 2);
        Assert.Equal(1f, img.color.a, 2);

        // After the 0.2 s delay, closing grows the popup to scale 2 while fading it out, and both
        // are done by 0.7 s.
        control.ClosePopup(0.2f);
        EngineHost.RunFor(0.1f);
        Assert.Equal(1f, img.color.a, 2);
        EngineHost.RunFor(0.6f);
        Assert.Equal(2f, popup.transform.localScale.x, 2);
        Assert.Equal(0f, img.color.a, 2);
    }

    [Fact]
    public void FadingCanvasFadesItsObjectInAfterItsDelay()
    {
        TestHost.Fresh();
        GameObject canvas = new GameObject("canvas");
        CanvasGroup group = canvas.AddComponent<CanvasGroup>();
        group.alpha = 0;
        canvas.AddComponent<NewGUICanvasGroupControl>();
        FadingCanvas fading = canvas.AddComponent<FadingCanvas>();
        // With delay 0.5 the canvas is transparent at 0.4 s, part way at 1.2 s and opaque by 2.2
        // s.
        fading.delay = 0.5f;
        EngineHost.RunFor(0.4f);
        Assert.Equal(0f, group.alpha);
        EngineHost.RunFor(0.8f);
        Assert.InRange(group.alpha, 0.01f, 0.99f);
        EngineHost.RunFor(1f);
        Assert.Equal(1f, group.alpha, 2);
    }

    [Fact]
    public void ControlsSetWhatTheyName()
    {
        TestHost.Fresh();
        GameObject go = new GameObject("label");
        RectTransform rect = go.AddComponent<RectTransform>();
        Text text = go.AddComponent<Text>();
        NewGUITransformControl tc = go.AddComponent<NewGUITransformControl>();
        TextPrefabControl textControl = go.AddComponent<TextPrefabControl>();
        EngineHost.RunFrames(1);

        // SetScaleY changes only the y scale and leaves x and z at 1.
        tc.SetScaleY(0.5f);
        Assert.Equal(new Vector3(1, 0.5f, 1), rect.localScale);
        tc.SetPosRect(new Vector2(3, 4));
        Assert.Equal(new Vector2(3, 4), rect.anchoredPosition);
        tc.SetRotation(new Vector3(0, 0, 90));
        Assert.Equal(90f, rect.localEulerAngles.z, 2);
        textControl.SetFontSize(30);
        textControl.SetAlpha(0.25f);
        textControl.SetX(7);
        Assert.Equal(30, text.fontSize);
        Assert.Equal(0.25f, text.color.a);
        Assert.Equal(7f, rect.localPosition.x);

        GameObject pic = new GameObject("pic");
        Image img = pic.AddComponent<Image>();
        // The image control's SetAlpha takes a percent, so 50 gives 0.5. The text control's
        // SetAlpha takes a fraction, so 0.25 stays 0.25.
        pic.AddComponent<NewGUIImageControl>().SetAlpha(50);
        Assert.Equal(0.5f, img.color.a);
    }
}
