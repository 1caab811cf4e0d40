using System;

using System.Windows.Forms;

namespace FirmUpdater
{
	/// <summary>
	/// Controlを扱う共通関数
	/// </summary>
	static class ControlUtil
	{


		/// <param name="context">
		/// Controlへの参照値.<br />
		/// この参照が<c>null</c>の場合は<see cref="ArgumentNullException" />例外を発生させる.
		/// </param>
		/// <param name="process">Controlが所属するスレッドから呼び出される処理を表すデリゲート.</param>
		/// <returns>Controlが所属するスレッドから呼びだされたデリゲートの処理結果.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="process" /> が <c>null</c>.</exception>
		public static object SafelyOperated(Control context, Delegate process)
		{
			return SafelyOperated(context, process, null);
		}


		/// <param name="context">
		/// Controlへの参照値.<br />
		/// この参照が<c>null</c>の場合は<see cref="ArgumentNullException" />例外を発生させる.
		/// </param>
		/// <param name="process">Controlが所属するスレッドから呼び出される処理を表すデリゲート.</param>
		/// <param name="args">デリゲートへ渡す引数.</param>
		/// <returns>Controlが所属するスレッドから呼びだされたデリゲートの処理結果.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="context"/>が<c>null</c>.<br />
		/// なしは<paramref name="process" /> が <c>null</c>.
		/// </exception>
		public static object SafelyOperated(Control context, Delegate process, params object[] args)
		{
			if (context == null) {
				throw new ArgumentNullException("context");
			}
			if (process == null) {
				throw new ArgumentNullException("process");
			}
			// A control whose handle is not yet created (or already destroyed) cannot marshal
			// calls, so the work is skipped and null returned instead of throwing.
			if (! context.IsHandleCreated)
				return null;

			// Invoke blocks until the UI thread runs the delegate and rethrows its exceptions
			// here; calling it from the UI thread itself is avoided.
			if (context.InvokeRequired) {
				return context.Invoke(process, args);
			} else {
				return process.DynamicInvoke(args);
			}
		}
	}
}
