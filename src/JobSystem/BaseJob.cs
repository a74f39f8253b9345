using System;

namespace JobSystem
{
	public class BaseJob
	{
	}
}
