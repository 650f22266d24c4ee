/*
 * Pairs a delegate that builds an action's input control with an optional signature builder, and
 * hands out a fresh control from that delegate on each Create call.
 */
using System;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionsUIComponents
{
    public class ActionUIController
    {
        private Func<IActionUIComponent> _userControlFactoryMethod;
        private ISignatureBuilder _signatureBuilder;

        public ActionUIController(
            Func<IActionUIComponent> userControlFactoryMethod,
            ISignatureBuilder signatureBuilder = null)
        {
            _userControlFactoryMethod = userControlFactoryMethod;
            _signatureBuilder = signatureBuilder;
        }

        public IActionUIComponent Create() => _userControlFactoryMethod();

        /// <summary>
        /// Without a builder a new default ActionSignature is returned rather than null, so callers
        /// always get a value.
        /// </summary>
        public ActionSignature GetSignature(string id) =>
            _signatureBuilder != null ? _signatureBuilder.Signature : new ActionSignature();
    }
}
