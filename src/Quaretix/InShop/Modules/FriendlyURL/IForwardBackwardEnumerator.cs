/*
 * Extends IEnumerator with backward moves, checks for a next or previous item, and a
 * trailing-slash flag.
 */
using System.Collections.Generic;
using System.Collections;

namespace Quaretix.InShop.Modules.FriendlyURL {
	public interface IForwardBackwardEnumerator<T>: IEnumerator<T> {
		bool MovePrev();

		bool ExistsNext();
		bool ExistsPrev();

		bool PathEndsWithSlash { get; }
	}
}
