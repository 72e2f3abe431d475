/*
 * Forwards share requests to a natively linked _Share function, skipping the call when running in
 * the Windows or macOS editor.
 */
using UnityEngine;
using System.Runtime.InteropServices;

// 负责与ios端沟通，包括自动发送数据和发送分享消息等
public class SDK {
	public SDK () {
	}

	[DllImport ("__Internal")]
	private static extern void _Share(string text, string url);
	
	public static void Share (string text, string url) {
		// 编辑器模式下，不调用IOS系统的分享功能
		if (!YUtil.isEditorRuntime()) {
			_Share (text, url);
		}
	}
};
