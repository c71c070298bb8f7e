/// <summary>
/// Pairs a touch action result with the type of action it concerns.
/// </summary>
public class TouchActionResult
{
    public BattleDef.TOUCH_ACTION_RESULT actionResult;
    public BattleDef.ActionType actionType;
}
