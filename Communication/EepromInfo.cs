using System;

namespace Communication
{
    /// <summary>
    /// バッチコマンドリスト
    /// </summary>
    public class BatchCmdData
    {
        public delegate bool BatchCommandMethod(string batch);
        public BatchCmdData(string cmd,string Explanation, string Descript, BatchCommandMethod exec)
        {
            this.BatchCmdName = cmd;
            this.ExplanationBatch = Explanation;
            this.Description = Descript;
            this.ExecuteCmd = exec;
        }
        /// <summary>
        /// バッチコマンドを使うメソッド
        /// </summary>
        public BatchCommandMethod ExecuteCmd;
        /// <summary>
        /// バッチコマンドの名前
        /// </summary>
        public string BatchCmdName;
        /// <summary>
        /// バッチ解説
        /// </summary>
        public string ExplanationBatch;
        /// <summary>
        /// バッチコマンドの説明
        /// </summary>
        public string Description;
    }

    /// <summary>
    /// Eeprom用情報構造体
    /// </summary>
    public class EepromMapInfomation
    {
        public EepromMapInfomation()
        {
        }

        /// <summary>
        /// Eeprom用スタートアドレス
        /// </summary>
        public UInt32 nStartAddress;
        /// <summary>
        /// Eeprom用サイズ
        /// </summary>
        public UInt16 nSize;
        /// <summary>
        /// Eeprom用Sumチェック
        /// </summary>
        public UInt32 nSumAddress;
    };
}
