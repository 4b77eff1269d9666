namespace ns1
{
	public interface IDrawable
	{
		void Draw();

		void Update();
	}
}
