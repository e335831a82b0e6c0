/*
 * Layout contract that takes cards one at a time, plus a Refresh call.
 */
using Assets.Scripts;

public interface ILayout {

	void Add(Card card);
	void Refresh();
}
