/*
 * Maps each listed sausage type to 7 or 8 joints. Any other type throws NotImplementedException,
 * so a new type needs a case here.
 */
namespace SausageRun.PlayerUtilities
{
	public static class SelectJointCount
	{
		public static int Perform(SausageType type)
		{
			switch (type)
			{
				case SausageType.Smoked:
				case SausageType.Weisswurst:
				case SausageType.HoneyBun:
					return 7;

				case SausageType.Blutwurst:
				case SausageType.FireBoots:
					return 8;

				default:
					throw new System.NotImplementedException("unknown sausage type requested for joint count");
			}
		}
	}
}
