using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 15 to 21: speech bubbles, sound on touch, layered text, the slider label, loading dots, canvas and
/// cursor, and remembered settings.
/// </summary>
public class InterfaceTests : SceneTest
{
	static Speaker Speaker()
	{
		new GameObject("camera", typeof(Camera));
		var texter = new GameObject("texter").AddComponent<Texter>();
		var bubble = Host.Prefab("bubble");
		bubble.AddComponent<Text>();
		texter.textPrefab = bubble.AddComponent<FollowText>();
		var speaker = new GameObject("speaker").AddComponent<Speaker>();
		speaker.speechOrigin = new GameObject("mouth").transform;
		speaker.speechOrigin.position = new Vector3(0, 2, 0);
		return speaker;
	}

	[Fact]
	public void SpeechBubbleShowsTheMessageFollowsTheSpeakerRisesAndGoes()
	{
		var speaker = Speaker();
		speaker.messageColor = new Color(1, 0, 0);
		// The argument holds a backslash and an n, not a newline; the assertion below shows Speak
		// turns that two-character escape into a real line break.
		speaker.Speak("two\\nlines");
		Host.PlayFrame();

		var text = speaker.lastFollowText.GetComponent<Text>();
		Assert.Equal("two\nlines", text.text);
		Assert.Equal(speaker.messageColor, text.color);

		speaker.transform.position = new Vector3(5, 0, 0);
		// The bubble ends at the speaker's new x, and has risen from the mouth height of 2 to
		// between 2.4 and 2.6.
		Play(64);
		Assert.Equal(5f, text.transform.position.x, 3);
		Assert.InRange(text.transform.position.y, 2.4f, 2.6f);

		Play(64 * 4 + 2);
		// A destroyed Unity object compares equal to null through ==, so the test checks this way
		// rather than with Assert.Null.
		Assert.True(speaker.lastFollowText == null);
	}

	[Fact]
	public void OnlyOneReplacesTheLastBubbleAndAmendingDoesNothingOnceItIsGone()
	{
		var speaker = Speaker();
		speaker.onlyOne = true;
		speaker.Speak("first", 10);
		var first = speaker.lastFollowText;

		// With onlyOne set, a new message destroys the previous bubble instead of stacking on it.
		speaker.Test();
		Host.PlayFrame();
		Assert.True(first == null);
		Assert.Equal("Test Message", speaker.lastFollowText.GetComponent<Text>().text);

		// Amending rewrites the last bubble's text and converts escapes the same way Speak does.
		speaker.AmendMessage("amended\\n");
		Assert.Equal("amended\n", speaker.lastFollowText.GetComponent<Text>().text);

		Play(64 * 6);
		// Once the bubble is gone, amending neither raises an error nor brings a bubble back.
		speaker.AmendMessage("late");
		Assert.True(speaker.lastFollowText == null);
	}

	static AudioTrigger Trigger(bool useProcAudioSource)
	{
		var go = new GameObject("chime", typeof(BoxCollider), typeof(AudioSource));
		go.GetComponent<BoxCollider>().isTrigger = true;
		go.transform.position = new Vector3(3, 0, 0);
		var trigger = go.AddComponent<AudioTrigger>();
		trigger.clips = ScriptableObject.CreateInstance<AudioSet>();
		trigger.clips.clips = new[] { new AudioClip(), new AudioClip() };
		trigger.useProcAudioSource = useProcAudioSource;
		trigger.minInterval = 0.5f;
		// The visitor overlaps the trigger from the start, so the first frame already counts as a
		// touch.
		new GameObject("visitor", typeof(BoxCollider)).transform.position = go.transform.position;
		return trigger;
	}

	[Fact]
	public void TouchPlaysAClipOfTheSetButNotAgainWithinMinInterval()
	{
		var trigger = Trigger(false);
		var visitor = new GameObject("second visitor", typeof(BoxCollider)).transform;

		Host.PlayFrame();
		var source = trigger.GetComponent<AudioSource>();
		Assert.Single(source.played);
		Assert.Contains(source.played[0], trigger.clips.clips);
		Assert.InRange(source.pitch, 0.8f, 1.2f);

		visitor.position = trigger.transform.position;
		// A second touch within minInterval of 0.5 plays nothing.
		Host.PlayFrame();
		Assert.Single(source.played);

		visitor.position = Vector3.zero;
		// Leaving and coming back after 32 frames gives a fresh touch once the interval has
		// passed.
		Play(32);
		visitor.position = trigger.transform.position;
		Host.PlayFrame();
		Assert.Equal(2, source.played.Count);
	}

	[Fact]
	public void TouchWithProcAudioSourcePlaysThereAtTheTriggersPosition()
	{
		var proc = new GameObject("proc audio").AddComponent<ProcAudioSource>();
		var trigger = Trigger(true);

		Host.PlayFrame();

		var source = proc.GetComponent<AudioSource>();
		Assert.Single(source.played);
		Assert.Contains(source.played[0], trigger.clips.clips);
		Assert.InRange(source.pitch, 0.8f, 1.2f);
		Near(trigger.transform.position, proc.transform.position);
		// When the ProcAudioSource is used, the trigger's own source stays silent.
		Assert.Empty(trigger.GetComponent<AudioSource>().played);
	}

	[Fact]
	public void LayerTextMakesTwoCopiesOnceKeepsThemInStepAndSwitchesThemWithIt()
	{
		var go = new GameObject("title", typeof(RectTransform), typeof(Text));
		go.transform.SetParent(new GameObject("canvas", typeof(Canvas)).transform);
		var layer = go.AddComponent<LayerText>();
		layer.shadowFont = new Font();
		layer.shadowColor = new Color(0, 0, 0);
		layer.highlightFont = new Font();

		Host.PlayFrame();
		// Generate runs after Start and the text changes afterwards, so the copies must track
		// later edits without being made twice.
		layer.Generate();
		go.GetComponent<Text>().text = "Library";
		Host.PlayFrame();

		Assert.Equal(2, go.transform.childCount);
		var shadow = go.transform.GetChild(0).GetComponent<Text>();
		var highlight = go.transform.GetChild(1).GetComponent<Text>();
		Assert.Same(layer.shadowFont, shadow.font);
		Assert.Equal(layer.shadowColor, shadow.color);
		Assert.Same(layer.highlightFont, highlight.font);
		// The copies carry no LayerText of their own.
		Assert.Null(shadow.GetComponent<LayerText>());
		Assert.Equal("Library", shadow.text);
		Assert.Equal("Library", highlight.text);

		layer.enabled = false;
		Assert.False(shadow.enabled || highlight.enabled);
		layer.enabled = true;
		Assert.True(shadow.enabled && highlight.enabled);
	}

	[Fact]
	public void SliderLabelShowsPrefixValueFlooredToOneDecimalAndSuffix()
	{
		var label = new GameObject("label", typeof(Text), typeof(Slider)).AddComponent<CopySliderValue>();
		label.slider = label.GetComponent<Slider>();
		label.text = label.GetComponent<Text>();
		label.prefix = "x";
		label.suffix = "%";

		label.slider.value = 3.79f;
		Host.PlayFrame();
		// 3.79 is floored, not rounded, so it shows as 3.7.
		Assert.Equal("x3.7%", label.text.text);

		label.slider.wholeNumbers = true;
		label.slider.value = 4.6f;
		Host.PlayFrame();
		// With wholeNumbers on, the decimal is dropped: 4.6 shows as 4.
		Assert.Equal("x4%", label.text.text);
	}

	[Fact]
	public void LoadingDotsGrowOneASecondAndWrapAtMaxDots()
	{
		var dots = new GameObject("loading").AddComponent<DotsGrow>();
		dots.maxDots = 3;
		var text = dots.GetComponent<Text>();

		Play(5, 0.25f);
		Assert.Equal(".", text.text);
		Play(4, 0.25f);
		Assert.Equal("..", text.text);
		Play(4, 0.25f);
		// 13 steps of 0.25 s make 3.25 s, so three dots would be due; that reaches maxDots of 3,
		// and the text wraps to empty.
		Assert.Equal("", text.text);
	}

	[Fact]
	public void CanvasIsEnabledOnAwakeAndTheCursorShownAtStart()
	{
		var go = new GameObject("hud", typeof(Canvas));
		go.GetComponent<Canvas>().enabled = false;
		// Both start hidden, so the assertions prove the components changed them.
		Cursor.visible = false;

		go.AddComponent<EnableCanvasOnAwake>();
		go.AddComponent<CursorOn>();
		Host.PlayFrame();

		Assert.True(go.GetComponent<Canvas>().enabled);
		Assert.True(Cursor.visible);
	}

	[Fact]
	public void StartEventRunsOnlyForAKeySavedTrue()
	{
		int runs = 0;
		// Each call builds a fresh component that reads the same saved key, which stands in for a
		// new run.
		PrefsBoolean Prefs()
		{
			var prefs = new GameObject("prefs").AddComponent<PrefsBoolean>();
			prefs.key = "tutorial seen";
			prefs.runEventIfKeyTrue = true;
			prefs.startEvent.AddListener(() => runs++);
			Host.PlayFrame();
			return prefs;
		}

		var first = Prefs();
		Assert.Equal(0, runs);
		first.SetKeyTrue();
		Prefs();
		Assert.Equal(1, runs);
		first.SetKeyFalse();
		Prefs();
		Assert.Equal(1, runs);
	}

	[Fact]
	public void SavedTextFillsTheFieldAndAnEmptyOneKeepsItsDefault()
	{
		SetPlayerPrefsText Field()
		{
			var field = new GameObject("name", typeof(InputField)).AddComponent<SetPlayerPrefsText>();
			field.key = "player name";
			field.inputField = field.GetComponent<InputField>();
			field.inputField.text = "Reader";
			Host.PlayFrame();
			return field;
		}

		var first = Field();
		Assert.Equal("Reader", first.inputField.text);
		first.inputField.text = "Ada";
		first.SetText();
		var second = Field();
		Assert.Equal("Ada", second.inputField.text);
		second.inputField.text = "";
		// Saving an empty text leaves the field's default in place next time.
		second.SetText();
		Assert.Equal("Reader", Field().inputField.text);
	}
}
