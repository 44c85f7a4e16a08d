/*
 * Provides generic delegate types, named by whether they return a value and by how many arguments
 * they take; none of them has ref or out parameters.
 */
namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// General purpose delegate signatures, grouped by the number of outputs and inputs
    /// </summary>
    public static class GenericDelegates
    {
        /// <summary>
        /// Callback with no arguments and no result.
        /// </summary>
        public delegate void NoOutputNoInput();

        public delegate void NoOutputOneInput<TInput>(TInput input1);

        public delegate void NoOutputTwoInputs<TInput, TInput2>(TInput input1, TInput2 input2);

        public delegate void NoOutputThreeInputs<TInput, TInput2, TInput3>(TInput input1, TInput2 input2, TInput3 input3);

        /// <summary>
        /// In every OneOutput form the result type is the first type parameter, ahead of the
        /// inputs.
        /// </summary>
        public delegate TOutput OneOutputNoInput<TOutput>();

        public delegate TOutput OneOutputOneInput<TOutput, TInput>(TInput input1);

        public delegate TOutput OneOutputTwoInputs<TOutput, TInput, TInput2>(TInput input1, TInput2 input2);

        public delegate TOutput OneOutputThreeInputs<TOutput, TInput, TInput2, TInput3>(TInput input1, TInput2 input2, TInput3 input3);

        /// <summary>
        /// This is the only four-argument form; there is no void counterpart for four inputs.
        /// </summary>
        public delegate TOutput OneOutputFourInputs<TOutput, TInput, TInput2, TInput3, TInput4>(TInput input1, TInput2 input2, TInput3 input3, TInput4 input4);
    }
}
