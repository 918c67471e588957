// Stand-in of Unity's scripting runtime (Boo.Lang.Runtime.DynamicDispatching): the late-bound call
// signature. The files only import this namespace (MarchVO, QuestRewardItem).
namespace Boo.Lang.Runtime.DynamicDispatching
{
	public delegate object Dispatcher(object target, object[] args);
}
