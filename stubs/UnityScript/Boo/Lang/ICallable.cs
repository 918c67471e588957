// Stand-in of Unity's scripting runtime (Boo.Lang): the interface of every callable object.
namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}
