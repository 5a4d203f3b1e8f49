/*
 * Signs in anonymously to Unity Gaming Services, then either creates a Relay allocation and
 * fetches its join code (SetupRelay) or joins an allocation by code (JoinRelay). Both methods run
 * onSignIn first. They report through a RelayResponse whose message holds the join code on success
 * or the service's error text on failure. The joinCode field has two writers: the input field's
 * change handler, and SetupRelay, which also copies the new code into that field when one is
 * assigned.
 */
using System.Threading.Tasks;
using Assets.Scripts.Models;
using TMPro;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Relay;
using Unity.Services.Relay.Models;
using UnityEngine;

namespace Assets.Scripts.Core.Net
{
    /// <summary>
    /// Relay sessions: the host creates an allocation and shares its join code; the client joins
    /// with that code.
    /// </summary>
    public class RelayManager : Singleton<RelayManager>
    {
        #region Variables
        public bool IsRelayEnabled = true;
        public string joinCode;
        public TMP_InputField joinCodeInput;
        /// <summary>
        /// Passed to CreateAllocationAsync as the allocation's connection limit.
        /// </summary>
        public int maxConnections = 1;
        #endregion

        #region Eventos
        // onValueChanged del campo del codigo
        public void onJoinCodeChanged(string code)
        {
            this.joinCode = code;
        }
        #endregion

        #region Relay
        public async Task<RelayResponse> SetupRelay()
        {
            try
            {
                await this.onSignIn();

                Allocation allocation = await RelayService.Instance.CreateAllocationAsync(this.maxConnections);
                this.joinCode = await RelayService.Instance.GetJoinCodeAsync(allocation.AllocationId);

                if (this.joinCodeInput != null)
                    this.joinCodeInput.text = this.joinCode;

                Debug.Log($"[Relay] {this.joinCode}");

                return new RelayResponse { status = true, message = this.joinCode };
            }
            catch (RelayServiceException e)
            {
                return new RelayResponse { status = false, message = e.Message };
            }
        }

        public async Task<RelayResponse> JoinRelay(string code)
        {
            try
            {
                await this.onSignIn();

                JoinAllocation allocation = await RelayService.Instance.JoinAllocationAsync(code);

                Debug.Log($"[Relay] {allocation.AllocationId}");

                return new RelayResponse { status = true, message = code };
            }
            catch (RelayServiceException e)
            {
                return new RelayResponse { status = false, message = e.Message };
            }
        }

        async Task onSignIn()
        {
            await UnityServices.InitializeAsync();

            if (!AuthenticationService.Instance.IsSignedIn)
                await AuthenticationService.Instance.SignInAnonymouslyAsync();
        }
        #endregion
    }
}
