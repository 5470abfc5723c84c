/*
 * Exercises the UI components and PlayMaker actions one at a time outside the full scene: stacking
 * pop-up dialogs and their listener, the scroller, the slider, input and button listeners, URL and
 * mail opening, text and parent setters, the FSM signal action and dialog sounds. Components go on
 * inactive objects and are configured before activation. Actions run inside World.Fsm, whose Run
 * state moves to Done on the listed events, so an event raised by an action shows up as the FSM's
 * active state name. Input is simulated with Press, Release and Input.mousePosition, and
 * Engine.Frame advances time.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

public class UiTests
{
    /// <summary>
    /// Points an FSM owner field at the component's game object.
    /// </summary>
    static FsmOwnerDefault Target(Component c) { return new FsmOwnerDefault { GameObject = c.gameObject }; }

    /// <summary>
    /// Creates the dialog inactive so its accept and cancel buttons are assigned before it
    /// activates.
    /// </summary>
    static PopUpDialog Dialog(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        PopUpDialog dialog = go.AddComponent<PopUpDialog>();
        dialog.btnAccept = GameScene.Child(go, "accept", 0, 0).AddComponent<tk2dUIItem>();
        dialog.btnCancel = GameScene.Child(go, "cancel", 0, 0).AddComponent<tk2dUIItem>();
        go.SetActive(true);
        return dialog;
    }

    [Fact]
    public void DialogsStackNearerAndTheirButtonsBecomeFsmEvents()
    {
        World.Fresh();
        PopUpDialog first = Dialog("first"), second = Dialog("second");
        // Each newer dialog sits 10 units nearer in z than the one before.
        Assert.Equal(first.transform.position.z - 10, second.transform.position.z);
        DialogListener listener = new DialogListener { theDialog = Target(second), AcceptEvent = new FsmEvent("YES"), CancelEvent = new FsmEvent("NO") };
        PlayMakerFSM fsm = World.Fsm(new GameObject("flow"), new FsmStateAction[] { listener }, "NO");
        // The listener is bound to the second dialog, so cancel on the first leaves the FSM in
        // Run. Cancel on the second sends NO, which moves it to Done.
        first.btnCancel.Press();
        first.btnCancel.Release();
        Assert.Equal("Run", fsm.ActiveStateName);
        second.btnCancel.Press();
        second.btnCancel.Release();
        Assert.Equal("Done", fsm.ActiveStateName);
    }

    [Fact]
    public void ScrollerStacksDragsGlidesClampsAndForwardsClicks()
    {
        World.Fresh();
        GameObject list = new GameObject("list");
        list.SetActive(false);
        list.AddComponent<MeshRenderer>().size = new Vector3(200, 400, 1);
        tk2dUIItem input = list.AddComponent<tk2dUIItem>();
        Scroller scroller = list.AddComponent<Scroller>();
        scroller.inputItem = input;
        list.SetActive(true);
        GameObject row = Engine.NewPrefab("row");
        row.AddComponent<MeshRenderer>().size = new Vector3(200, 100, 1);
        row.AddComponent<tk2dUIItem>();
        FsmGameObject[] rows = Enumerable.Range(0, 5).Select(i => new FsmGameObject { Value = row }).ToArray();
        World.Fsm(new GameObject("add"), new FsmStateAction[] { new ScrollAddElement { theScroller = Target(scroller), Elements = rows } });
        Transform content = scroller.contentContainer.transform;
        // Five 100-unit rows stack downward from -50, each centred 100 units below the last.
        Assert.Equal(new[] { -50f, -150f, -250f, -350f, -450f }, scroller.GetElements().Select(e => e.transform.localPosition.y));

        tk2dUIItem clicked = null;
        scroller.OnElementClicked += item => clicked = item;
        tk2dUIItem third = scroller.GetElements()[2].GetComponent<tk2dUIItem>();
        // A press and release without moving the pointer forwards the click to OnElementClicked.
        Input.mousePosition = Vector3.zero;
        third.Press();
        third.Release();
        Assert.Equal(third, clicked);

        clicked = null;
        third.Press();
        // Three 20-unit pointer moves drag the content up to 260, and releasing after a drag sends
        // no click.
        for (int i = 1; i <= 3; i++)
        {
            Input.mousePosition = new Vector3(0, 20 * i, 0);
            Engine.Frame(GameScene.FrameTime);
        }
        Assert.Equal(260f, content.localPosition.y, 3);
        third.Release();
        Assert.Null(clicked);
        // Two seconds of frames let the content glide and settle at 300, the clamp for five
        // 100-unit rows in a 400-unit list.
        for (int i = 0; i < 120; i++)
            Engine.Frame(GameScene.FrameTime);
        Assert.Equal(300f, content.localPosition.y, 0);

        // Scrolling to the third row, centred at -250, animates the content to 250, so that row
        // lands at the list's origin.
        World.Fsm(new GameObject("to"), new FsmStateAction[] { new ScrollToElement { Scroller = Target(scroller), Element = new FsmGameObject { Value = third.gameObject }, Animate = new FsmBool { Value = true } } });
        for (int i = 0; i < 120; i++)
            Engine.Frame(GameScene.FrameTime);
        Assert.Equal(250f, content.localPosition.y, 0);
    }

    [Fact]
    public void SliderValueFollowsThePointerAcrossItsWidth()
    {
        World.Fresh();
        GameObject go = new GameObject("slider");
        go.SetActive(false);
        go.AddComponent<MeshRenderer>().size = new Vector3(200, 20, 1);
        Slider slider = go.AddComponent<Slider>();
        slider.bgInputItem = go.AddComponent<tk2dUIItem>();
        slider.slideButton = GameScene.Child(go, "knob", 0, 0).AddComponent<tk2dSprite>();
        slider.fill = GameScene.Child(go, "fill", 0, 0).AddComponent<tk2dSprite>();
        slider.fill.gameObject.AddComponent<MeshRenderer>().size = new Vector3(200, 20, 1);
        go.SetActive(true);
        float value = -1;
        int slides = 0;
        slider.OnSlideValue += v => value = v;
        slider.OnSlide += () => slides++;
        slider.OnSlideSlider += s => slides++;
        // The slider is 200 wide around 0, so pointer x 50 maps to (50 + 100) / 200 = 0.75. The
        // knob goes to -100 + 150 = 50, the fill scales to 0.75 and sits at -100 + 150 / 2 = -25,
        // and both slide events fire once.
        Input.mousePosition = new Vector3(50, 0, 0);
        slider.bgInputItem.Press();
        Assert.Equal(0.75f, value);
        Assert.Equal(2, slides);
        Assert.Equal(50f, slider.slideButton.transform.localPosition.x);
        Assert.Equal(0.75f, slider.fill.transform.localScale.x);
        Assert.Equal(-25f, slider.fill.transform.localPosition.x);
        // Pointer positions past either end clamp the value to 0 and 1, and at 1 the knob reaches
        // x 100.
        Input.mousePosition = new Vector3(-500, 0, 0);
        Engine.Frame(GameScene.FrameTime);
        Assert.Equal(0f, slider.Value);
        Input.mousePosition = new Vector3(500, 0, 0);
        slider.bgInputItem.Release();
        Assert.Equal(1f, slider.Value);
        Assert.Equal(100f, slider.slideButton.transform.localPosition.x);
    }

    [Fact]
    public void AnyInputAndButtonListenerRaiseTheirEventsWhileActive()
    {
        World.Fresh();
        tk2dUIItem button = new GameObject("button").AddComponent<tk2dUIItem>();
        PlayMakerFSM any = World.Fsm(new GameObject("any"), new FsmStateAction[] { new AnyInput { theEvent = new FsmEvent("GO") } }, "GO");
        PlayMakerFSM click = World.Fsm(new GameObject("click"), new FsmStateAction[] { new ButtonListener { theButton = Target(button), SendEvent = new FsmEvent("GO") } }, "GO");
        // AnyInput fires on the press, while ButtonListener waits for the release.
        button.Press();
        Assert.Equal("Done", any.ActiveStateName);
        Assert.Equal("Run", click.ActiveStateName);
        button.Release();
        Assert.Equal("Done", click.ActiveStateName);
    }

    [Fact]
    public void OpenUrlAndSupportEmailOpenTheirAddresses()
    {
        World.Fresh();
        // forceHTTP adds the http scheme only to a URL that has none. Without it, the URL opens as
        // given.
        PlayMakerFSM url = World.Fsm(new GameObject("url"), new FsmStateAction[] { new OpenURL { URL = new FsmString { Value = "example.org" }, forceHTTP = true } }, "FINISHED");
        Assert.Equal("http://example.org", Application.OpenedURL);
        Assert.Equal("Done", url.ActiveStateName);
        World.Fsm(new GameObject("url"), new FsmStateAction[] { new OpenURL { URL = new FsmString { Value = "https://example.org" }, forceHTTP = true } });
        Assert.Equal("https://example.org", Application.OpenedURL);
        World.Fsm(new GameObject("url"), new FsmStateAction[] { new OpenURL { URL = new FsmString { Value = "example.org" } } });
        Assert.Equal("example.org", Application.OpenedURL);
        // The mail link percent-encodes spaces as %20 and the ampersand as %26 in the subject and
        // body.
        World.Fsm(new GameObject("mail"), new FsmStateAction[] { new SupportEmail {
            emailAddress = new FsmString { Value = "help@example.org" },
            emailTitle = new FsmString { Value = "Bug report" },
            emailBody = new FsmString { Value = "It broke & stopped" } } });
        Assert.Equal("mailto:help@example.org?subject=Bug%20report&body=It%20broke%20%26%20stopped", Application.OpenedURL);
    }

    [Fact]
    public void SetTextAndSetObjectParentChangeTheirTargets()
    {
        World.Fresh();
        GameObject label = new GameObject("label");
        label.AddComponent<tk2dTextMesh>();
        TextContainer text = label.AddComponent<TextContainer>();
        Transform child = new GameObject("child").transform, parent = new GameObject("parent").transform;
        // Both actions apply as soon as the FSM enters Run.
        World.Fsm(new GameObject("set"), new FsmStateAction[] {
            new SetText { theTextContainer = Target(text), theText = new FsmString { Value = "hello" } },
            new SetObjectParent { theObject = Target(child), theParent = Target(parent) } });
        Assert.Equal("hello", label.GetComponent<tk2dTextMesh>().text);
        Assert.Equal(parent, child.parent);
    }

    [Fact]
    public void SignalObjectFsmSendsItsEventAndFinishesWhenTargetsReachWaitForState()
    {
        World.Fresh();
        GameObject targetObject = new GameObject("target");
        PlayMakerFSM target = targetObject.AddComponent<PlayMakerFSM>();
        target.Fsm.AddState("Idle");
        target.Fsm.AddState("Busy");
        target.Fsm.AddState("Ready");
        target.Fsm.AddTransition("Idle", "PING", "Busy");
        target.Fsm.AddTransition("Busy", "NEXT", "Ready");
        // The empty second target is allowed. PING moves the target to Busy, and the signal stays
        // in Run until the target reaches Ready, then raises SIGNALLED.
        PlayMakerFSM signal = World.Fsm(new GameObject("signal"), new FsmStateAction[] { new Signal_ObjectFSM {
            Targets = new[] { new FsmGameObject { Value = targetObject }, new FsmGameObject() },
            FsmName = new FsmString { Value = "FSM" }, OutEventName = new FsmString { Value = "PING" },
            WaitForState = new FsmString { Value = "Ready" }, FinishEvent = new FsmEvent("SIGNALLED") } }, "SIGNALLED");
        Engine.Frame(GameScene.FrameTime);
        Assert.Equal("Busy", target.ActiveStateName);
        Assert.Equal("Run", signal.ActiveStateName);
        target.SendEvent("NEXT");
        Engine.Frame(GameScene.FrameTime);
        Assert.Equal("Done", signal.ActiveStateName);
    }

    [Fact]
    public void DialogSoundsPlayOnEnterAndExitMessages()
    {
        World.Fresh();
        GameObject go = new GameObject("dialog");
        go.AddComponent<AudioSource>();
        Dlg dlg = go.AddComponent<Dlg>();
        dlg.introSound = new AudioClip("in");
        dlg.outroSound = new AudioClip("out");
        // Enter and Exit play the intro and outro clips in that order.
        go.SendMessage("Enter");
        go.SendMessage("Exit");
        Assert.Equal(new[] { "in", "out" }, AudioSource.Played);
    }
}
