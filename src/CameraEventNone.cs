/// <summary>
/// Placeholder camera event whose Enter, Update and Exit do nothing.
/// </summary>
public class CameraEventNone : CameraEventActor 
{
	public CameraEventNone():base(){}
    public override void Enter()
    {
		
	}
    public override void Update()
    {
        
    }
    public override void Exit()
    {
        
    }
}
