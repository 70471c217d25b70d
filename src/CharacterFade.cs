/*
 * PlayMaker action that fades the CharacterControl2D on the target GameObject by changing the
 * alpha of its anims mesh color on each update, then finishes the state once alpha reaches its
 * limit. With bFadeIn set, alpha falls from its current value to 0. Otherwise alpha is first reset
 * to 0 and then rises to 1.
 */
using HutongGames.PlayMaker;

[ActionCategory("AdorNet")]
public class CharacterFade : FsmStateAction
{
    [RequiredField]
    public FsmGameObject gameObject;
    [RequiredField]
    public bool bFadeIn;

    private CharacterControl2D actor;
    /// <summary>
    /// Set to false after the first update of a non-bFadeIn run, so the alpha reset to 0 happens
    /// only once per entry.
    /// </summary>
    private bool bFirst = true;

    public override void OnEnter()
    {
        actor = gameObject.Value.GetComponent<CharacterControl2D>();
        bFirst = true;
    }

    public override void OnUpdate()
    {
        UnityEngine.Color origin = actor.anims.mMeshColor;
        if (bFadeIn)
        {
            // At 2 per second, a full change between 0 and 1 takes 0.5 s, which is about 30
            // updates at 60 fps.
            origin.a = origin.a - UnityEngine.Time.deltaTime * 2.0f;
            if (origin.a <= 0.0f)
            {
                origin.a = 0.0f;
                Finish();
            }
        }
        else
        {
            if (bFirst)
            {
                bFirst = false;

                origin = actor.anims.mMeshColor;
                origin.a = 0.0f;
                actor.anims.SetMeshColor(origin);
            }

            origin.a = origin.a + UnityEngine.Time.deltaTime * 2.0f;
            if (origin.a >= 1.0f)
            {
                origin.a = 1.0f;
                Finish();
            }
        }

        actor.anims.SetMeshColor(origin);
    }
}
