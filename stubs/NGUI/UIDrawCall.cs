// Stand-in for NGUI's UIDrawCall: only the render queue a widget ends up in.
public class UIDrawCall
{
	public int finalRenderQueue;
}
