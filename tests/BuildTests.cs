using ArabicSupport;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class BuildTests : GameTest
{
    [Fact]
    public void ArabicFixerJoinsPersianIntoPresentationFormsInDisplayOrder()
    {
        // ب چ ه: initial, medial, final; س لا م: lam-alef ligature after a joining letter, then an isolated mim.
        Assert.Equal("\u0661\u0662 \uFEE1\uFEFC\uFEB3 UV \uFEEA\uFB7D\uFE91", ArabicFixer.Fix("بچه UV سلام 12"));
        Assert.Equal("12 \uFEE1\uFEFC\uFEB3 UV \uFEEA\uFB7D\uFE91", ArabicFixer.Fix("بچه UV سلام 12", false, false));
        // ش ی ء: hamza has one form, so the ye before it ends its word.
        Assert.Equal("\uFE80\uFBFD\uFEB7", ArabicFixer.Fix("شیء"));
    }

    [Fact]
    public void TapOnInteractableObjectMovesTheTapEffectThere()
    {
        BootGame();
        var effect = GameObject.Find("TapEffect");
        var plain = Make<BoxCollider2D>("Wall", new Vector3(-3, 0, 0));
        TapWorld(-3, 0);
        Assert.Equal(Vector3.zero, effect.transform.position);

        Make<BoxCollider2D>("Crate", new Vector3(2, 1, 0)).tag = "Interactable";
        TapWorld(2, 1);
        Assert.Equal(new Vector3(2, 1, 0), effect.transform.position);
        Assert.True(effect.GetComponent<Animator>().GetBool("Normal"));
    }

    [Fact]
    public void IntroPlayerHidesTheBackPackSlots()
    {
        BootGame();
        var player = Agent(0);
        var skeleton = player.GetComponent<SkeletonAnimator>().skeleton;
        player.GetComponent<Player>().ShowBackPack(true);
        Assert.Equal("BackPack", skeleton.AttachmentOf("BackPack"));

        player.gameObject.AddComponent<E1_Intro_Player>();
        StandIn.Frame();
        Assert.Null(skeleton.AttachmentOf("BackPack"));
        Assert.Null(skeleton.AttachmentOf("BackPackBandLeft"));
        Assert.Null(skeleton.AttachmentOf("BackPackBandRight"));
    }
}
