/*
 * Holds event data for the transformation worker. The before-event carries the transformation's
 * name and a Cancel flag a handler can set, and the after-event carries the finish state.
 */
namespace Quaretix.InShop.DataExchange
{
  using System;

	internal class BeforeTransformationEventArgs : EventArgs
	{
    public string TransformationName;
    public bool   Cancel;

    public BeforeTransformationEventArgs(string TransformationName)
    {
      this.TransformationName = TransformationName;
    }
	}

  internal class AfterTransformationEventArgs : EventArgs
  {
    public EnumFinishState State;

    public AfterTransformationEventArgs(EnumFinishState State)
    {
      this.State = State;
    }
  }
}
